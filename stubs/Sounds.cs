// Заменитель звукового модуля Sounds: вывод звука — это устройство, поэтому
// PlaySound ничего не играет и только пишет имя файла в стандартный вывод.
namespace Sounds
{
    public static class Sounds
    {
        public static void PlaySound(string fileName)
        {
            System.Console.WriteLine("PlaySound: " + fileName);
        }
    }
}
