namespace MuHonix
{
    public partial class MuHonix
    {
        // Глобальные переменные для мух: координаты, направления и пойманность
        public static FlyXArray FliesX;
        public static FlyYArray FliesY;
        public static FlyDirectionArray FliesDir;
        public static FlyStuckArray FliesStuck;
    }

    /// <summary>
    /// Массив из MaxFlyCount элементов, нумерация с нуля.
    /// </summary>
    public class FlyArray<T>
    {
        public T[] NullBasedArray = new T[MuHonix.MaxFlyCount];
    }

    public class FlyXArray : FlyArray<int> { }

    public class FlyYArray : FlyArray<int> { }

    public class FlyDirectionArray : FlyArray<int> { }

    public class FlyStuckArray : FlyArray<bool> { }
}
