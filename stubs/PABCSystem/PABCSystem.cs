// A small replacement for the Pascal runtime unit PABCSystem (and the initialisers of its units
// PABCExtensions and __RunMode), holding only the members the program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace PABCSystem
{
    public static class PABCSystem
    {
        public static IOSystem CurrentIOSystem;
        public static bool IsConsoleApplication;
        public static Dictionary<string, object> __CONFIG__ = new Dictionary<string, object>();

        public static void Write(params object[] args)
        {
            foreach (object arg in args)
                CurrentIOSystem.write(arg);
        }

        public static void Writeln(params object[] args)
        {
            Write(args);
            CurrentIOSystem.writeln();
        }

        public static void Readln()
        {
            CurrentIOSystem.readln();
        }

        public static void Read(ref string x)
        {
            CurrentIOSystem.Read(ref x);
        }

        public static void Read(ref int x)
        {
            CurrentIOSystem.Read(ref x);
        }

        public static void ReadShortString(ref string s, int n)
        {
            Read(ref s);
            s = ClipShortString(s, n);
        }

        public static string ClipShortString(string s, int n)
        {
            return s.Length > n ? s.Substring(0, n) : s;
        }

        /// <summary>
        /// Index 0 gives the length as a character, as byte 0 of a short string holds it.
        /// </summary>
        public static char GetCharInShortString(string s, int index, int n)
        {
            return index == 0 ? (char)s.Length : s[index - 1];
        }

        public static int Ord(char c)
        {
            return c;
        }

        public static string FormatValue(object value, int width)
        {
            return value.ToString().PadLeft(width);
        }

        public static bool FileExists(string name)
        {
            return File.Exists(name);
        }

        public static void TypedFileInit(ref TypedFile f, Type elementType, int size, params int[] stringLengths)
        {
            f = new TypedFile { ElementType = elementType, StringLengths = stringLengths };
        }

        public static void Assign(TypedFile f, string name)
        {
            f.Name = name;
        }

        public static void Rewrite(TypedFile f)
        {
            f.Stream = File.Create(f.Name);
        }

        public static void Reset(TypedFile f)
        {
            f.Stream = File.OpenRead(f.Name);
        }

        /// <summary>
        /// Writes each record field by field; a string field is its length and exactly as many
        /// characters as its length given at TypedFileInit, so every record has the same size.
        /// </summary>
        public static void Write(TypedFile f, params object[] records)
        {
            BinaryWriter writer = new BinaryWriter(f.Stream, Encoding.Unicode, true);
            foreach (object record in records)
            {
                int s = 0;
                foreach (FieldInfo field in f.ElementType.GetFields())
                    if (field.FieldType == typeof(string))
                    {
                        string value = ClipShortString((string)field.GetValue(record), f.StringLengths[s]);
                        writer.Write((byte)value.Length);
                        writer.Write(value.PadRight(f.StringLengths[s++], '\0').ToCharArray());
                    }
                    else
                        writer.Write((int)field.GetValue(record));
            }
        }

        public static object TypedFileRead(TypedFile f)
        {
            BinaryReader reader = new BinaryReader(f.Stream, Encoding.Unicode, true);
            object record = Activator.CreateInstance(f.ElementType);
            int s = 0;
            foreach (FieldInfo field in f.ElementType.GetFields())
                if (field.FieldType == typeof(string))
                {
                    int length = reader.ReadByte();
                    field.SetValue(record, new string(reader.ReadChars(f.StringLengths[s++]), 0, length));
                }
                else
                    field.SetValue(record, reader.ReadInt32());
            return record;
        }

        public static bool Eof(TypedFile f)
        {
            return f.Stream.Position >= f.Stream.Length;
        }

        public static void Close(TypedFile f)
        {
            f.Stream.Close();
        }
    }

    public class TypedFile
    {
        public Type ElementType;
        public int[] StringLengths;
        public string Name;
        public FileStream Stream;
    }

    /// <summary>
    /// Console input and output. Input is taken a line at a time; what is left of the line, its
    /// end included, stays for the next read.
    /// </summary>
    public class ConsoleIOSystem : IOSystem
    {
        private string line;
        private int pos;

        /// <summary>
        /// The next whole line of input without its end, or null at the end of input.
        /// </summary>
        protected virtual string ReadLineText()
        {
            return Console.In.ReadLine();
        }

        private string Rest()
        {
            if (line == null || pos >= line.Length)
            {
                string text = ReadLineText();
                line = text == null ? null : text + "\n";
                pos = 0;
            }
            return line;
        }

        // Skips spaces and line ends, then takes the characters up to the next space or line end.
        private string Item()
        {
            while (PeekChar() >= 0 && char.IsWhiteSpace((char)PeekChar()))
                read_symbol();
            StringBuilder item = new StringBuilder();
            while (PeekChar() >= 0 && !char.IsWhiteSpace((char)PeekChar()))
                item.Append(read_symbol());
            return item.ToString();
        }

        public int PeekChar() { return Rest() == null ? -1 : line[pos]; }
        public char read_symbol() { int c = PeekChar(); pos++; return (char)c; }
        public void Read(ref int x) { x = int.Parse(Item()); }
        public void Read(ref double x) { x = double.Parse(Item()); }
        public void Read(ref char x) { x = char.Parse(Item()); }
        public void Read(ref byte x) { x = byte.Parse(Item()); }
        public void Read(ref sbyte x) { x = sbyte.Parse(Item()); }
        public void Read(ref short x) { x = short.Parse(Item()); }
        public void Read(ref ushort x) { x = ushort.Parse(Item()); }
        public void Read(ref uint x) { x = uint.Parse(Item()); }
        public void Read(ref long x) { x = long.Parse(Item()); }
        public void Read(ref ulong x) { x = ulong.Parse(Item()); }
        public void Read(ref float x) { x = float.Parse(Item()); }
        public void Read(ref bool x) { x = bool.Parse(Item()); }

        public void Read(ref string x)
        {
            if (Rest() == null)
                x = "";
            else
            {
                int end = line.IndexOf('\n', pos);
                x = line.Substring(pos, end - pos);
                pos = end;
            }
        }

        public void readln() { Rest(); line = null; }
        public virtual void write(object obj) { Console.Write(obj); }
        public unsafe void write(void* p) { write((IntPtr)p); }
        public virtual void writeln() { Console.WriteLine(); }
    }
}

namespace PABCSystem_implementation______
{
    public static class PABCSystem_implementation______
    {
        public static void Initialize()
        {
            PABCSystem.PABCSystem.CurrentIOSystem = new PABCSystem.ConsoleIOSystem();
        }
    }
}

namespace PABCExtensions_implementation______
{
    public static class PABCExtensions_implementation______
    {
        // Nothing of this unit is used by the program.
        public static void Initialize()
        {
        }
    }
}

namespace __RunMode_implementation______
{
    public static class __RunMode_implementation______
    {
        // Nothing of this unit is used by the program.
        public static void Initialize()
        {
        }
    }
}
