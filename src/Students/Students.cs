/*
 * Runs a console menu that keeps student records (surname, group, three marks) in a typed file.
 * InitializeApp must run before RunMainLoop: it fills the menu initials and labels, sets up
 * DataFile with its record size and field lengths, and clears FilePath. RunMainLoop redraws the
 * menu, reads keys until a choice is made and dispatches to creating the file, listing it, listing
 * students whose marks are all 5, or setting the path, until the exit item is chosen. The handlers
 * share DataFile, CurrentStudent and FilePath, open the file themselves and close it before
 * returning. strarr holds the five menu labels, indexed 1 to 5.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Sys = PABCSystem.PABCSystem;
using Crt = CRT.CRT;

namespace Students
{
    [ProgramMarker]
    public partial class Students
    {
        /// <summary>
        /// Number of menu rows; it is also the modulus that wraps the highlight and must match the
        /// five initials and five labels.
        /// </summary>
        public const int MenuRowCount = 5;
        /// <summary>
        /// One letter per menu row, indexed 0 to 4, so row a shows MenuInitials[a - 1].
        /// </summary>
        public static string MenuInitials;
        /// <summary>
        /// Highlighted menu row, kept in the range 1 to 5.
        /// </summary>
        public static int CurrentItem;
        public static char Key;
        /// <summary>
        /// Second code that ReadKey returns after a zero key.
        /// </summary>
        public static char ExtendedKey;
        public static PABCSystem.TypedFile DataFile;
        /// <summary>
        /// Maximum lengths of famil and gruppa, the same limits SozdatFail passes to
        /// ReadShortString.
        /// </summary>
        public static int[] FieldLengths;
        /// <summary>
        /// Record buffer filled by keyboard input when writing and by each file read when listing.
        /// </summary>
        public static TStudent CurrentStudent;
        /// <summary>
        /// Empty until Putkfil sets it; SozdatFail rejects only the empty value, while the listing
        /// handlers require an existing file.
        /// </summary>
        public static string FilePath;
        public static bool IsInitialized;

        /// <summary>
        /// Clears a window wi + 1 columns wide, draws edges on its first and last row and in
        /// columns 1 and wi + 1, paints the row below the bottom edge in background 3, then leaves
        /// the active window set to the interior. For DrawFrame(2, 10, 77, 15) the interior is
        /// columns 3 to 78 and rows 11 to 23.
        /// </summary>
        public static void DrawFrame(int pozx, int pozy, int wi, int he)
        {
            int a;
            Crt.TextBackground(1);
            Crt.Window(pozx, pozy, pozx + wi, pozy + he);
            Crt.ClrScr();
            Crt.TextColor(15);
            Sys.Write('\u00DA');
            // A corner, wi - 1 fill characters and a corner give wi + 1 characters, exactly the
            // window width from pozx to pozx + wi.
            for (a = 1; a <= wi - 1; a++)
                Sys.Write('\u00C4');
            Sys.Write('\u00BF');
            // Rows 1 and he hold the top and bottom edges, so the sides cover only rows 2 to he -
            // 1.
            for (a = 2; a <= he - 1; a++)
            {
                Crt.GotoXY(1, a);
                Sys.Write('\u00B3');
                Crt.GotoXY(wi + 1, a);
                Sys.Write('\u00B3');
            }
            Crt.GotoXY(1, he);
            Sys.Write('\u00C0');
            for (a = 1; a <= wi - 1; a++)
                Sys.Write('\u00C4');
            Sys.Write('\u00D9');
            Crt.TextBackground(3);
            Crt.Window(pozx, pozy + he, pozx + wi, pozy + he);
            Crt.ClrScr();
            Crt.TextBackground(1);
            // Shrinking the window to the interior makes later prompts, input and scrolling stay
            // inside the frame instead of overwriting its edges.
            Crt.Window(pozx + 1, pozy + 1, pozx + wi - 1, pozy + he - 2);
            Crt.ClrScr();
        }

        /// <summary>
        /// Rewrites every row on each call, so moving the highlight needs no erasing. The current
        /// row uses background 4 and the others background 1, with the text colors of the number
        /// and of the label swapped between the two cases. labels must hold at least max entries.
        /// </summary>
        public static void Menu(string initials, strarr labels, int pozx, int pozy, int wi, int he, int current, int max)
        {
            Crt.TextBackground(1);
            Crt.Window(pozx, pozy, pozx + wi, pozy + he);
            Crt.ClrScr();
            for (int a = 1; a <= max; a++)
            {
                if (a == current)
                {
                    Crt.TextBackground(4);
                    Crt.TextColor(14);
                    // Each row is its number, its first letter from initials and the rest of the
                    // label from labels; initials is indexed from 0 and labels from 1.
                    Sys.Write(a, '.', initials[a - 1]);
                    Crt.TextColor(1);
                    Sys.Write(labels[a]);
                    Sys.Writeln();
                }
                else
                {
                    Crt.TextBackground(1);
                    Crt.TextColor(4);
                    Sys.Write(a, '.', initials[a - 1]);
                    Crt.TextColor(14);
                    Sys.Write(labels[a]);
                    Sys.Writeln();
                }
            }
        }

        /// <summary>
        /// Overwrites the file at FilePath with records typed at the keyboard. Each pass reads a
        /// surname of up to 25 characters, a group of up to 6 and three marks, and writes one
        /// record. Only y or Y ends the loop, so once a path is set at least one record is always
        /// written.
        /// </summary>
        public static void SozdatFail()
        {
            char answer;
            // A path to a file that does not exist yet is accepted here, because Rewrite creates
            // it.
            if (FilePath == "")
            {
                Sys.Writeln("Путь к файлу не задан. Нажмите любую клавишу для возврата в меню");
                Crt.ReadKey();
            }
            else
            {
                DrawFrame(2, 10, 77, 15);
                Sys.Assign(DataFile, FilePath);
                Sys.Writeln("Введите через Enter фамилию студента его группу и 3 оценки");
                // Rewrite empties an existing file, so all earlier records are lost.
                Sys.Rewrite(DataFile);
                do
                {
                    Sys.Writeln("Введите данные следующего студента");
                    Sys.ReadShortString(ref CurrentStudent.famil, 25);
                    // Each Readln drops the rest of the input line, so the next field starts on a
                    // fresh line.
                    Sys.Readln();
                    Sys.ReadShortString(ref CurrentStudent.gruppa, 6);
                    Sys.Readln();
                    Sys.Read(ref CurrentStudent.oc1);
                    Sys.Readln();
                    Sys.Read(ref CurrentStudent.oc2);
                    Sys.Readln();
                    Sys.Read(ref CurrentStudent.oc3);
                    Sys.Readln();
                    Sys.Write(DataFile, CurrentStudent);
                    Sys.Writeln("Выйти?");
                    answer = Crt.ReadKey();
                }
                while (!(answer == 'y' || answer == 'Y'));
                Sys.Close(DataFile);
            }
        }

        /// <summary>
        /// Lists every record: Reset opens the file, records are read until Eof, and each line
        /// shows the surname padded to 25 columns, then the group in width 6 and the marks in width
        /// 4. An empty path and a missing file both give the message, because FileExists fails for
        /// both.
        /// </summary>
        public static void VivodFaila()
        {
            if (!Sys.FileExists(FilePath))
            {
                Sys.Writeln("Путь к файлу не задан. Нажмите любую клавишу для возврата в меню");
                Crt.ReadKey();
            }
            else
            {
                DrawFrame(2, 10, 77, 15);
                Sys.Assign(DataFile, FilePath);
                Sys.Reset(DataFile);
                Sys.Writeln("Фамилия:                Группа: Оц1 Оц2 Оц3");
                while (!Sys.Eof(DataFile))
                {
                    CurrentStudent.Assign((TStudent)Sys.TypedFileRead(DataFile));
                    Sys.Write(CurrentStudent.famil);
                    // Position 0 of a short string holds its length, so c is the padding that
                    // brings the surname to 25 columns; a 6-letter surname gets 19 spaces.
                    int c = 25 - Sys.Ord(Sys.GetCharInShortString(CurrentStudent.famil, 0, 25));
                    for (int a = 1; a <= c; a++)
                        Sys.Write(' ');
                    Sys.Writeln(
                        Sys.FormatValue(CurrentStudent.gruppa, 6),
                        Sys.FormatValue(CurrentStudent.oc1, 4),
                        Sys.FormatValue(CurrentStudent.oc2, 4),
                        Sys.FormatValue(CurrentStudent.oc3, 4));
                }
                Sys.Close(DataFile);
                Sys.Writeln("Нажмите любую клавишу");
                Crt.ReadKey();
            }
        }

        /// <summary>
        /// Same listing as VivodFaila, but it returns early when the file is missing and prints
        /// only records whose three marks all equal 5.
        /// </summary>
        public static void Pokazotl()
        {
            if (!Sys.FileExists(FilePath))
            {
                Sys.Writeln("Путь к файлу не задан. Нажмите любую клавишу для возврата в меню");
                Crt.ReadKey();
                return;
            }
            DrawFrame(2, 10, 77, 15);
            Sys.Assign(DataFile, FilePath);
            Sys.Reset(DataFile);
            Sys.Writeln("Фамилия:                Группа: Оц1 Оц2 Оц3");
            while (!Sys.Eof(DataFile))
            {
                CurrentStudent.Assign((TStudent)Sys.TypedFileRead(DataFile));
                // Records with any other mark are read and skipped; if none match, only the header
                // is printed.
                if (CurrentStudent.oc1 == 5 && CurrentStudent.oc2 == 5 && CurrentStudent.oc3 == 5)
                {
                    Sys.Write(CurrentStudent.famil);
                    int c = 25 - Sys.Ord(Sys.GetCharInShortString(CurrentStudent.famil, 0, 25));
                    for (int a = 1; a <= c; a++)
                        Sys.Write(' ');
                    Sys.Writeln(
                        Sys.FormatValue(CurrentStudent.gruppa, 6),
                        Sys.FormatValue(CurrentStudent.oc1, 4),
                        Sys.FormatValue(CurrentStudent.oc2, 4),
                        Sys.FormatValue(CurrentStudent.oc3, 4));
                }
            }
            Sys.Close(DataFile);
            Sys.Writeln("Нажмите любую клавишу");
            Crt.ReadKey();
        }

        /// <summary>
        /// Waits 100 milliseconds after each menu redraw, before the key is read; the wait does not
        /// depend on pos.
        /// </summary>
        public static void Pause(int pos)
        {
            Crt.Delay(100);
        }

        /// <summary>
        /// Reads a new FilePath inside a frame and reports whether that file exists. The path is
        /// kept in both cases, so SozdatFail can create a file that is not there yet.
        /// </summary>
        public static void Putkfil()
        {
            DrawFrame(2, 10, 77, 15);
            Sys.Writeln("Введите путь к файлу");
            Sys.Read(ref FilePath);
            // Consumes the rest of the path's line, so the next path or surname is not read
            // from leftover input.
            Sys.Readln();
            if (Sys.FileExists(FilePath))
                Sys.Writeln("Путь поставлен");
            else
                Sys.Writeln("Файл не найден или ещё не создан");
            Crt.ReadKey();
        }

        /// <summary>
        /// The outer loop runs one menu action per pass until key 5. The inner loop redraws the
        /// menu and reads keys until it gets Enter or a digit from 1 to 5.
        /// </summary>
        public static void RunMainLoop()
        {
            CurrentItem = 1;
            Crt.TextBackground(3);
            Crt.ClrScr();
            do
            {
                do
                {
                    Menu(MenuInitials, MenuLabels.Clone(), 30, 2, 20, 5, CurrentItem, MenuRowCount);
                    Pause(CurrentItem);
                    Key = Crt.ReadKey();
                    // A zero from ReadKey marks an extended key whose code comes from a second
                    // ReadKey.
                    if (Key == '\0')
                    {
                        ExtendedKey = Crt.ReadKey();
                        switch ((int)ExtendedKey)
                        {
                            // Moves the highlight up one row and wraps: from 1, (1 + 5 - 2) % 5 +
                            // 1 = 5; from 3 the result is 2.
                            case 38:
                                CurrentItem = (CurrentItem + MenuRowCount - 2) % MenuRowCount + 1;
                                break;
                            // Moves the highlight down one row and wraps: 5 % 5 + 1 = 1.
                            case 40:
                                CurrentItem = CurrentItem % MenuRowCount + 1;
                                break;
                        }
                    }
                    else
                    {
                        // Each Cyrillic letter, upper or lower case, maps to the digit of the menu
                        // item whose label it begins, since the first letter of every label is
                        // held in MenuInitials rather than in the item text.
                        switch (Key)
                        {
                            case '\u0421':
                            case '\u0441':
                                Key = '1';
                                break;
                            case '\u041E':
                            case '\u043E':
                                Key = '2';
                                break;
                            case '\u041F':
                            case '\u043F':
                                Key = '3';
                                break;
                            case '\u0418':
                            case '\u0438':
                                Key = '4';
                                break;
                            case '\u0412':
                            case '\u0432':
                                Key = '5';
                                break;
                        }
                    }
                }
                while (!(Key == '\r' || (Key > '0' && Key <= '5')));
                if (Key == '\r')
                    Key = (char)(CurrentItem + 48);
                // Key '5' matches no case and ends the outer loop.
                switch (Key)
                {
                    case '1':
                        SozdatFail();
                        break;
                    case '2':
                        VivodFaila();
                        break;
                    case '3':
                        Pokazotl();
                        break;
                    case '4':
                        Putkfil();
                        break;
                }
            }
            while (Key != '5');
        }

        /// <summary>
        /// Sets the flag before doing any work, so later calls do nothing; the locale entries are
        /// added before the runtime units are initialized.
        /// </summary>
        public static void InitializeRuntime()
        {
            if (!IsInitialized)
            {
                IsInitialized = true;
                Sys.IsConsoleApplication = true;
                Sys.__CONFIG__.Add("locale", "ru");
                Sys.__CONFIG__.Add("full_locale", "ru-RU");
                PABCSystem_implementation______.PABCSystem_implementation______.Initialize();
                PABCExtensions_implementation______.PABCExtensions_implementation______.Initialize();
                __RunMode_implementation______.__RunMode_implementation______.Initialize();
                CRT_implementation______.CRT_implementation______.Initialize();
            }
        }

        public static void InitializeApp()
        {
            // Holds the first letter of each label below; Menu prints letter a - 1 just before
            // label a.
            MenuInitials = Sys.ClipShortString("СОПИВ", 5);
            // The cast makes this a reference check; strarr's own == would read a field of the
            // null operand and throw.
            if ((object)MenuLabels == null)
                MenuLabels = new strarr();
            MenuLabels[1] = "оздание файла";
            MenuLabels[2] = "ткрытие файла";
            MenuLabels[3] = "оказ отличников";
            MenuLabels[4] = "зменить путь";
            MenuLabels[5] = "ыход";
            FieldLengths = new int[] { 25, 6 };
            // Passes 33 as the record size, and 25 and 6 as the lengths of TStudent's two string
            // fields.
            Sys.TypedFileInit(ref DataFile, typeof(TStudent), 33, FieldLengths);
            CurrentStudent.Init();
            // With an empty path, SozdatFail refuses to run and the listing handlers fail their
            // FileExists check until Putkfil runs.
            FilePath = "";
        }
    }

    /// <summary>
    /// Member-less attribute that marks the Students class.
    /// </summary>
    public class ProgramMarkerAttribute : System.Attribute
    {
    }

    public sealed partial class strarr : IEnumerable<string>
    {
        /// <summary>
        /// Starts with five empty strings, so labels that were never set print as nothing.
        /// </summary>
        public strarr()
        {
            NullBasedArray = new string[5];
            for (int a = 0; a < 5; a++)
                NullBasedArray[a] = "";
        }

        /// <summary>
        /// Menu receives a fresh copy of the five entries on each redraw.
        /// </summary>
        public strarr Clone()
        {
            strarr copy = new strarr();
            System.Array.Copy(NullBasedArray, copy.NullBasedArray, 5);
            return copy;
        }

        /// <summary>
        /// Maps indexes 1 to 5 onto storage slots 0 to 4; index 0 or 6 throws
        /// IndexOutOfRangeException.
        /// </summary>
        [IndexerName("index")]
        internal string this[int index]
        {
            get { return NullBasedArray[index - 1]; }
            set { NullBasedArray[index - 1] = value; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)NullBasedArray).GetEnumerator();
        }

        /// <summary>
        /// Enumerates in storage order, so index 1 comes first.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            return ((IEnumerable<string>)NullBasedArray).GetEnumerator();
        }

        /// <summary>
        /// Compares the five entries by string value and returns false at the first mismatch.
        /// </summary>
        public static bool operator ==(strarr a, strarr b)
        {
            for (int c = 0; c < 5; c++)
                if (a.NullBasedArray[c] != b.NullBasedArray[c])
                    return false;
            return true;
        }

        /// <summary>
        /// Exact opposite of ==: returns true at the first position where the entries differ.
        /// </summary>
        public static bool operator !=(strarr a, strarr b)
        {
            for (int c = 0; c < 5; c++)
                if (a.NullBasedArray[c] != b.NullBasedArray[c])
                    return true;
            return false;
        }
    }
}
