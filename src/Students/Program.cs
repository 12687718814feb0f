namespace Students
{
    public partial class Students
    {
        // The five menu labels without their first letters, which are held in MenuInitials.
        public static strarr MenuLabels;

        public static void Main()
        {
            InitializeRuntime();
            InitializeApp();
            RunMainLoop();
        }
    }

    public sealed partial class strarr
    {
        public string[] NullBasedArray;
    }

    /// <summary>
    /// One record of the data file: surname, group and three grades.
    /// </summary>
    public struct TStudent
    {
        public string famil;
        public string gruppa;
        public int oc1;
        public int oc2;
        public int oc3;

        public void Init()
        {
            famil = "";
            gruppa = "";
        }

        public void Assign(TStudent other)
        {
            this = other;
        }
    }
}
