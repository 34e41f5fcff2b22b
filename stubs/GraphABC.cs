// Заменитель графического модуля GraphABC: окно Windows Forms со своим потоком.
// Программа рисует из главного потока в картинку окна, окно показывает её.
// Только то, что вызывает MuHonix.cs.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

namespace GraphABC
{
    /// <summary>
    /// Unlike GraphABC, whose window stays open after the program ends, this stub closes the window
    /// when the module is finalized. Closing it returns from Application.Run, which calls
    /// Environment.Exit and so ends the whole process.
    /// </summary>
    public static class GraphABC
    {
        static Window Window;
        static Bitmap Buffer;
        static Graphics Canvas;
        static Color BrushColor = Color.White;
        static Color PenColor = Color.Black;
        static Color FontColor = Color.Black;
        static float FontSize = 10;
        static FontStyleType FontStyle;

        /// <summary>
        /// Вызывается с каждым символом, набранным в окне.
        /// </summary>
        public static Action<char> OnKeyPress;

        /// <summary>
        /// Открывает окно и ждёт, пока на нём можно рисовать. Закрытие окна завершает программу.
        /// </summary>
        internal static void Open()
        {
            Buffer = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
            Canvas = Graphics.FromImage(Buffer);
            var shown = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                Window = new Window();
                Window.Shown += (sender, e) => shown.Set();
                Application.Run(Window);
                Environment.Exit(0);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne();
        }

        internal static void Close()
        {
            Window.Invoke(new Action(Window.Close));
        }

        internal static void Draw(Action<Graphics> paint)
        {
            lock (Buffer)
                paint(Canvas);
        }

        internal static void Show(Graphics graphics)
        {
            lock (Buffer)
                graphics.DrawImage(Buffer, 0, 0, Buffer.Width, Buffer.Height);
        }

        static Font NewFont()
        {
            return new Font(FontFamily.GenericSansSerif, FontSize, (System.Drawing.FontStyle)FontStyle);
        }

        /// <summary>
        /// Окно во весь экран: без оконного менеджера WindowState = Maximized оставляет прежний размер.
        /// </summary>
        public static void MaximizeWindow()
        {
            Window.Invoke(new Action(() =>
            {
                Window.FormBorderStyle = FormBorderStyle.None;
                Window.Bounds = Screen.PrimaryScreen.Bounds;
            }));
        }

        public static int WindowWidth()
        {
            return Window.ClientSize.Width;
        }

        public static int WindowHeight()
        {
            return Window.ClientSize.Height;
        }

        public static void SetBrushColor(Color color)
        {
            BrushColor = color;
        }

        public static void SetPenColor(Color color)
        {
            PenColor = color;
        }

        public static void SetFontColor(Color color)
        {
            FontColor = color;
        }

        public static void SetFontSize(int size)
        {
            FontSize = size;
        }

        public static void SetFontStyle(FontStyleType style)
        {
            FontStyle = style;
        }

        /// <summary>
        /// Пишет текст цветом шрифта на фоне цвета кисти.
        /// </summary>
        public static void TextOut(int x, int y, string text)
        {
            using (var font = NewFont())
                Draw(graphics =>
                {
                    var size = graphics.MeasureString(text, font);
                    using (var brush = new SolidBrush(BrushColor))
                        graphics.FillRectangle(brush, x, y, size.Width, size.Height);
                    using (var brush = new SolidBrush(FontColor))
                        graphics.DrawString(text, font, brush, x, y);
                });
        }

        public static int TextWidth(string text)
        {
            int width = 0;
            using (var font = NewFont())
                Draw(graphics => width = (int)graphics.MeasureString(text, font).Width);
            return width;
        }

        /// <summary>
        /// Прямоугольник от (x1, y1) до (x2, y2) включительно, залитый кистью и обведённый пером.
        /// </summary>
        public static void Rectangle(int x1, int y1, int x2, int y2)
        {
            Draw(graphics =>
            {
                using (var brush = new SolidBrush(BrushColor))
                    graphics.FillRectangle(brush, x1, y1, x2 - x1 + 1, y2 - y1 + 1);
                using (var pen = new Pen(PenColor))
                    graphics.DrawRectangle(pen, x1, y1, x2 - x1, y2 - y1);
            });
        }

        public static void FillCircle(int x, int y, int r)
        {
            FillEllipse(x - r, y - r, x + r, y + r);
        }

        public static void FillEllipse(int x1, int y1, int x2, int y2)
        {
            Draw(graphics =>
            {
                using (var brush = new SolidBrush(BrushColor))
                    graphics.FillEllipse(brush, x1, y1, x2 - x1, y2 - y1);
            });
        }

        public static void SaveWindow(string fileName)
        {
            lock (Buffer)
                Buffer.Save(fileName, ImageFormat.Png);
        }

        public static void LoadWindow(string fileName)
        {
            using (var image = new Bitmap(fileName))
                Draw(graphics => graphics.DrawImage(image, 0, 0, image.Width, image.Height));
        }
    }

    /// <summary>
    /// Окно, которое показывает картинку окна и передаёт набранные символы в OnKeyPress.
    /// </summary>
    class Window : Form
    {
        public Window()
        {
            DoubleBuffered = true;
            var timer = new System.Windows.Forms.Timer { Interval = 40, Enabled = true };
            timer.Tick += (sender, e) => Invalidate();
            KeyPress += (sender, e) => GraphABC.OnKeyPress?.Invoke(e.KeyChar);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphABC.Show(e.Graphics);
        }
    }

    /// <summary>
    /// Картинка из файла PNG в рабочей папке.
    /// </summary>
    public class Picture
    {
        readonly Bitmap Image;

        public Picture(string fileName)
        {
            Image = new Bitmap(fileName);
        }

        public int Width
        {
            get { return Image.Width; }
        }

        public int Height
        {
            get { return Image.Height; }
        }

        public void Draw(int x, int y)
        {
            GraphABC.Draw(graphics => graphics.DrawImage(Image, x, y, Image.Width, Image.Height));
        }
    }
}

namespace GraphABC_implementation______
{
    public static class GraphABC_implementation______
    {
        public static void __InitModule__()
        {
            GraphABC.GraphABC.Open();
        }

        public static void __FinalizeModule__()
        {
            GraphABC.GraphABC.Close();
        }
    }
}

namespace GraphABCHelper_implementation______
{
    public static class GraphABCHelper_implementation______
    {
        public static void __InitModule__()
        {
        }
    }
}
