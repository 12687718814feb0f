using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace Students.Tests
{
    /// <summary>
    /// Each test starts the built program as a user would, its keys and lines on standard input.
    /// </summary>
    public class JobTests : IDisposable
    {
        private const string NoFile = "Путь к файлу не задан. Нажмите любую клавишу для возврата в меню";
        private const string Ivanov = "Иванов\nИТ-21\n5\n5\n5\n";
        // A surname longer than the 25 characters a record holds.
        private const string Rimsky = "Римский-Корсаков-Задунайский\nИТ-22\n4\n5\n3\n";
        private static readonly string IvanovRow = "Иванов".PadRight(25) + " ИТ-21   5   5   5";
        private const string RimskyRow = "Римский-Корсаков-Задунайс ИТ-22   4   5   3";

        private readonly DirectoryInfo folder = Directory.CreateTempSubdirectory();

        private string DataPath => Path.Combine(folder.FullName, "students.dat");

        public void Dispose()
        {
            folder.Delete(true);
        }

        private static (string Output, int ExitCode) Run(string input)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardInputEncoding = new UTF8Encoding(false),
                StandardOutputEncoding = Encoding.UTF8
            };
            start.ArgumentList.Add(typeof(global::Students.Students).Assembly.Location);
            using Process process = Process.Start(start);
            var output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            if (!process.WaitForExit(20000))
                process.Kill(true);
            process.WaitForExit();
            return (output.Result, process.ExitCode);
        }

        // Sets the path, then enters the students, "n" at "Выйти?" between them and "y" after the last.
        private (string Output, int ExitCode) Create(params string[] students)
        {
            return Run("4" + DataPath + "\nx1" + string.Join("n", students) + "y5");
        }

        private static int Count(string text, string part)
        {
            return text.Split(part).Length - 1;
        }

        [Fact]
        public void ChangePath_ReportsWhetherTheFileExists()
        {
            File.WriteAllText(DataPath, "");
            Assert.Contains("Путь поставлен", Run("4" + DataPath + "\nx5").Output);
            Assert.Contains("Файл не найден или ещё не создан", Run("4" + DataPath + ".missing\nx5").Output);
            // A second change in the same run reads the new path, not the rest of the first line.
            Assert.Contains("Путь поставлен", Run("4" + DataPath + ".missing\nx4" + DataPath + "\nx5").Output);
        }

        [Fact]
        public void CreateFile_NeedsAPathThenTakesStudentsUntilY()
        {
            var run = Run("1x4" + DataPath + "\nx1" + Ivanov + "n" + Rimsky + "y5");
            Assert.Contains(NoFile, run.Output);
            Assert.Equal(2, Count(run.Output, "Введите данные следующего студента"));
            Assert.True(new FileInfo(DataPath).Length > 0);
            Assert.Equal(0, run.ExitCode);
            // Creating the file a second time in the same run takes the first surname too.
            Assert.Contains(RimskyRow, Run("4" + DataPath + "\nx1" + Ivanov + "y1" + Rimsky + "y2x5").Output);
        }

        [Fact]
        public void OpenFile_ListsEveryStudentAlignedAfterARestart()
        {
            Create(Ivanov, Rimsky);
            string output = Run("2x4" + DataPath + "\nx2x5").Output;
            Assert.Contains(NoFile, output);
            Assert.Contains(IvanovRow, output);
            Assert.Contains(RimskyRow, output);
        }

        [Fact]
        public void ExcellentStudents_ListsOnlyAllFivesOfTheNewFile()
        {
            // Creating the file again replaces all it held, a longer list included.
            Create(Ivanov, Rimsky, "Старов\nИТ-20\n5\n5\n5\n");
            Create(Ivanov, Rimsky);
            string output = Run("3x4" + DataPath + "\nx3x5").Output;
            Assert.Contains(NoFile, output);
            Assert.Contains(IvanovRow, output);
            Assert.DoesNotContain("Римский", output);
            Assert.DoesNotContain("Старов", output);
        }

        [Fact]
        public void MenuKeys_ArrowsWrapEnterPicksAndLettersInEitherCase()
        {
            Create(Ivanov, Rimsky);
            // Up from item 1 wraps to 5, up again gives 4 (change path); "о" lists the file, "П"
            // the excellent students; down from 4 gives 5, and Enter exits.
            var run = Run("\0&\0&\r" + DataPath + "\nxоxПx\0(\r");
            Assert.Contains("Путь поставлен", run.Output);
            Assert.Equal(2, Count(run.Output, IvanovRow));
            Assert.Equal(1, Count(run.Output, RimskyRow));
            Assert.Equal(0, run.ExitCode);
        }

        [Fact]
        public void Exit_EndsTheProgramFromItsMenu()
        {
            var run = Run("5");
            Assert.Contains("5.Выход", run.Output);
            Assert.Equal(0, run.ExitCode);
            // Input that ends before 5 ends the program, as no key can come any more.
            Assert.Equal(1, Run("").ExitCode);
        }
    }
}
