// A small replacement for the Pascal runtime unit CRT: an 80x25 text screen with a window,
// colours, cursor and keys, holding only the members the program calls.
using System;
using System.Text;
using System.Threading;

namespace CRT
{
    public static class CRT
    {
        private const int Width = 80;
        private const int Height = 25;
        // What is on the screen, 1-based, kept so that a window can scroll: the characters, and
        // their colours as background * 16 + text colour.
        private static char[,] chars = new char[Height + 1, Width + 1];
        private static int[,] colours = new int[Height + 1, Width + 1];
        private static int left, top, right, bottom;
        private static int x, y;
        private static int textColour = 7;
        private static int background;
        // The key code that follows the '\0' of a key with no character.
        private static char pendingKey;

        public static void TextColor(int c)
        {
            textColour = c;
        }

        public static void TextBackground(int c)
        {
            background = c;
        }

        public static void Window(int x1, int y1, int x2, int y2)
        {
            left = x1;
            top = y1;
            right = x2;
            bottom = y2;
            GotoXY(1, 1);
        }

        public static void ClrScr()
        {
            for (int row = top; row <= bottom; row++)
            {
                ClearRow(row);
                Paint(row, left, right);
            }
            GotoXY(1, 1);
        }

        public static void GotoXY(int col, int row)
        {
            x = left + col - 1;
            y = top + row - 1;
        }

        public static char ReadKey()
        {
            if (Console.IsInputRedirected)
            {
                int c = Console.In.Read();
                // At the end of the input no key can come any more, so the program ends.
                if (c < 0)
                    Environment.Exit(1);
                return (char)c;
            }
            char key = pendingKey;
            if (key != '\0')
            {
                pendingKey = '\0';
                return key;
            }
            ConsoleKeyInfo info = Console.ReadKey(true);
            if (info.Key == ConsoleKey.Enter)
                return '\r';
            if (info.KeyChar == '\0')
                pendingKey = (char)info.Key;
            return info.KeyChar;
        }

        public static void Delay(int ms)
        {
            Thread.Sleep(ms);
        }

        // Writes text at the cursor; past the window's right edge it goes on at the next row.
        internal static void Put(string text)
        {
            foreach (char c in text)
            {
                chars[y, x] = c;
                colours[y, x] = background * 16 + textColour;
                Paint(y, x, x);
                if (++x > right)
                    NewLine();
            }
        }

        // Moves the cursor to the start of the window's next row, scrolling the window up one row
        // past its last; a redirected output gets nothing of the scroll.
        internal static void NewLine()
        {
            x = left;
            if (y < bottom)
            {
                y++;
                return;
            }
            for (int row = top; row < bottom; row++)
                for (int col = left; col <= right; col++)
                {
                    chars[row, col] = chars[row + 1, col];
                    colours[row, col] = colours[row + 1, col];
                }
            ClearRow(bottom);
            if (!Console.IsOutputRedirected)
                for (int row = top; row <= bottom; row++)
                    Paint(row, left, right);
        }

        // Reads one line from the keyboard, showing it at the cursor; Backspace takes back a
        // character on the current row.
        internal static string ReadLine()
        {
            StringBuilder text = new StringBuilder();
            for (ConsoleKeyInfo key = Console.ReadKey(true); key.Key != ConsoleKey.Enter; key = Console.ReadKey(true))
                if (key.Key == ConsoleKey.Backspace && text.Length > 0 && x > left)
                {
                    text.Length--;
                    x--;
                    Put(" ");
                    x--;
                }
                else if (!char.IsControl(key.KeyChar))
                {
                    text.Append(key.KeyChar);
                    Put(key.KeyChar.ToString());
                }
            return text.ToString();
        }

        private static void ClearRow(int row)
        {
            for (int col = left; col <= right; col++)
            {
                chars[row, col] = ' ';
                colours[row, col] = background * 16 + textColour;
            }
        }

        private static void Paint(int row, int from, int to)
        {
            Console.SetCursorPosition(from - 1, row - 1);
            for (int col = from; col <= to; col++)
            {
                Console.BackgroundColor = (ConsoleColor)(colours[row, col] / 16);
                Console.ForegroundColor = (ConsoleColor)(colours[row, col] % 16);
                Console.Write(chars[row, col]);
            }
        }
    }

    /// <summary>
    /// The console input and output of PABCSystem, put through the active window.
    /// </summary>
    public class CrtIOSystem : PABCSystem.ConsoleIOSystem
    {
        protected override string ReadLineText()
        {
            string text = Console.IsInputRedirected ? base.ReadLineText() : CRT.ReadLine();
            CRT.NewLine();
            return text;
        }

        public override void write(object obj)
        {
            CRT.Put(Convert.ToString(obj));
        }

        public override void writeln()
        {
            CRT.NewLine();
        }
    }
}

namespace CRT_implementation______
{
    public static class CRT_implementation______
    {
        public static void Initialize()
        {
            CRT.CRT.Window(1, 1, 80, 25);
            PABCSystem.PABCSystem.CurrentIOSystem = new CRT.CrtIOSystem();
        }
    }
}
