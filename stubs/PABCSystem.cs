// Заменитель системного модуля PABCSystem: только то, что вызывает MuHonix.cs.
using System.Collections.Generic;

namespace PABCSystem
{
    public static class PABCSystem
    {
        static System.Random Generator = new System.Random();

        public static bool IsConsoleApplication = true;

        public static Dictionary<string, object> __CONFIG__ = new Dictionary<string, object>();

        public static void Randomize()
        {
            Generator = new System.Random();
        }

        /// <summary>
        /// Случайное число от 0 до n - 1.
        /// </summary>
        public static int Random(int n)
        {
            return Generator.Next(n);
        }

        public static string Concat(string s, int n)
        {
            return s + n;
        }

        public static char Chr(int code)
        {
            return (char)code;
        }

        /// <summary>
        /// Копирует в новый массив то, что в него помещается из старого (старого может не быть).
        /// </summary>
        public static int[,] CopyWithSize(int[,] old, int[,] result)
        {
            if (old != null)
                for (int i = 0; i < System.Math.Min(old.GetLength(0), result.GetLength(0)); i += 1)
                    for (int j = 0; j < System.Math.Min(old.GetLength(1), result.GetLength(1)); j += 1)
                        result[i, j] = old[i, j];
            return result;
        }

        public static string ExpandFileName(string fileName)
        {
            return System.IO.Path.GetFullPath(fileName);
        }

        /// <summary>
        /// Удаляет файл; файла может и не быть.
        /// </summary>
        public static void DeleteFile(string fileName)
        {
            System.IO.File.Delete(fileName);
        }
    }
}

namespace PABCSystem_implementation______
{
    public static class PABCSystem_implementation______
    {
        public static void __InitModule__()
        {
        }

        public static void __FinalizeModule__()
        {
        }
    }
}

namespace PABCExtensions_implementation______
{
    public static class PABCExtensions_implementation______
    {
        public static void __InitModule__()
        {
        }
    }
}
