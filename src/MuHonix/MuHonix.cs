/*
 * Runs a grid game in which a spider, steered with W, A, S and D, lays a web trail across free
 * cells and encloses areas that hold no fly, while flies bounce diagonally. A fly that touches the
 * trail or the spider costs a life while the spider is moving. RunGame sizes the window and Field,
 * shows the quote screen, then repeats DrawField and MainCycle once per level, adding a fly after
 * each completed level. MainCycle advances the flies and the spider once per tick and calls
 * FloodRegion when a trail reaches old web. All state lives in static fields shared by these
 * methods, and InitializeDefaults must have created the fly arrays before RunGame starts.
 */
using GraphABC;
using PABCSystem;
using Sounds;
using GraphABCHelper_implementation______;
using PABCExtensions_implementation______;
using PABCSystem_implementation______;
using GraphABC_implementation______;
using System;
using System.Drawing;

namespace MuHonix
{
    [GameInfo]
    public partial class MuHonix
    {
        /// <summary>
        /// Максимальное число жизней у паучка.
        /// </summary>
        public const int MaxLives = 3;

        /// <summary>
        /// Процент заполнения экрана, который нужно достичь, чтобы перейти на следующий уровень.
        /// </summary>
        public const int MaxPercent = 75;

        /// <summary>
        /// Задержка в мс между переходами на разные уровни.
        /// </summary>
        public const int LevelDelay = 2000;

        /// <summary>
        /// Задержка в мс между сменой цитат.
        /// </summary>
        public const int QuoteDelay = 5000; 

        // Константы для работы с направлениями
        public const int NorthEast = 0;
        public const int NorthWest = 1;
        public const int SouthWest = 2;
        public const int SouthEast = 3;

        /// <summary>
        /// Spider directions are orthogonal and reuse the values 0 to 3 of the diagonal fly
        /// directions above; the two sets are told apart only by which switch reads them.
        /// </summary>
        public const int North = 0;
        public const int West = 1;
        public const int South = 2;
        public const int East = 3;

        // Константа для работы с графикой
        /// <summary>
        /// Размер клетки в пикселях.
        /// </summary>
        public const int Cell = 32;

        public const int CellsToLeft = 2;

        // Константы для работы с цветом
        public static Color QuoteColor;
        /// <summary>
        /// Assigned in InitializeDefaults, which has to run before RunGame and MainCycle draw with
        /// them.
        /// </summary>
        public static Color GameColor;
        public static Color MenuColor;
        public static Color StatsColor;
        public static Color TextColor;
        public static Color NewWebColor;
        public static Color OldWebColor;

        // Размеры объектов
        public const int SpiderSize = Cell / 2 - 6;

        // Константы для работы с мухами
        public const int MinFlyCount = 2;

        /// <summary>
        /// Максимально допустимое количество мух.
        /// </summary>
        public const int MaxFlyCount = 10;

        /// <summary>
        /// Pause in milliseconds at the end of each MainCycle tick; the displayed play time is
        /// computed as FlyDelay * TimeCount / 1000, so it counts ticks rather than measured time.
        /// </summary>
        public const int FlyDelay = 100;

        // Значения элемента игрового поля
        public const int FreeCell = 0;
        /// <summary>
        /// Border cells start as OldWebCell and interior cells as FreeCell; the spider turns
        /// FreeCell into NewWebCell as it walks, and FloodRegion turns the trail and every captured
        /// area into OldWebCell.
        /// </summary>
        public const int OldWebCell = 1;
        public const int NewWebCell = 2;
        /// <summary>
        /// GasCell appears only inside FloodRegion, where it marks interior cells not yet reached
        /// from a fly; none are left when FloodRegion returns.
        /// </summary>
        public const int GasCell = 3;
        /// <summary>
        /// File name that SaveWindow and LoadWindow use to restore the window after each overlay
        /// picture; RunGame deletes it at the end.
        /// </summary>
        public const string ScreenShot = "MuHonix.tmp";

        // Глобальные переменные
        // Основные параметры игры
        public static int LevelNumber;
        /// <summary>
        /// Number of active flies, starting at MinFlyCount; entries 0 to FlyCount - 1 of the fly
        /// arrays are used.
        /// </summary>
        public static int FlyCount;
        public static int Choice;
        /// <summary>
        /// Spider position as column and row indexes into Field, not pixels.
        /// </summary>
        public static int SpiderX;
        public static int SpiderY;
        public static int SpiderDir;
        public static bool SpiderIsInMotion = false;
        /// <summary>
        /// Set by MainCycle when the fill reaches MaxPercent and read by RunGame to advance the
        /// level and to choose the end screen.
        /// </summary>
        public static bool LevelComplete;

        // Размеры экрана
        public static int Width;
        public static int Height;
        /// <summary>
        /// CellsWidth spans the whole window width, while CellsHeight leaves two cell rows below
        /// the field for the stats line.
        /// </summary>
        public static int CellsHeight;
        public static int CellsWidth;
        /// <summary>
        /// Indexed as Field[column, row]; RunGame sizes it to CellsWidth by CellsHeight, and
        /// DrawField refills it at each level start.
        /// </summary>
        public static int[,] Field;

        // Глобальные переменные для событий графического модуля
        public static char PressedKey;
        public static int SpiderLives;
        /// <summary>
        /// Also reused to hold the level number text when a level starts.
        /// </summary>
        public static string LivesString;
        public static Picture Image;

        // Музыка
        public static string MusicFile;

        /// <summary>
        /// Guard read and set only by EnsureInitialized.
        /// </summary>
        public static bool IsInitialized;

        public static void DoNothing()
        {
        }

        /// <summary>
        /// Клавиши для управления паучком.
        /// </summary>
        /// <param name="Key">Право / Лево, верх / низ</param>
        public static void KeyDown(char Key)
        {
            // Every key is stored, including keys that do not steer; MainCycle and RunGame stop
            // when the stored key is Esc (character 27).
            PressedKey = Key;
            // The Cyrillic letters sit on the same physical keys in a Russian layout, so steering
            // works in either layout; once set, motion stays on without holding the key until a
            // life is lost.
            switch (Key)
            {
                case 'A':
                case 'a':
                case 'Ф':
                case 'ф':
                    SpiderDir = West;
                    SpiderIsInMotion = true;
                    break;
                case 'D':
                case 'd':
                case 'В':
                case 'в':
                    SpiderDir = East;
                    SpiderIsInMotion = true;
                    break;
                case 'W':
                case 'w':
                case 'Ц':
                case 'ц':
                    SpiderDir = North;
                    SpiderIsInMotion = true;
                    break;
                case 'S':
                case 's':
                case 'Ы':
                case 'ы':
                    SpiderDir = South;
                    SpiderIsInMotion = true;
                    break;
            }
        }

        /// <summary>
        /// Captures every interior area that no fly can reach. All interior FreeCell first become
        /// GasCell, and the trail (NewWebCell) becomes OldWebCell. Each fly's cell is then reset to
        /// FreeCell as a seed, and FreeCell spreads into neighbouring GasCell until a full scan
        /// changes nothing. Gas left over is enclosed without a fly and becomes OldWebCell, and the
        /// interior is repainted from Field.
        /// </summary>
        public static void FloodRegion()
        {
            int n;
            int i;
            int j;
            // цикл по рядам
            for (j = 1; j <= CellsHeight - 2; j += 1)
            {
                // цикл по столбцам
                for (i = 1; i <= CellsWidth - 2; i += 1)
                {
                    if (Field[i, j] == FreeCell)
                    {
                        Field[i, j] = GasCell;
                    }
                    else
                    if (Field[i, j] == NewWebCell)
                    {
                        Field[i, j] = OldWebCell;
                    }
                }
            }
            // цикл по мухам

            for (n = 1; n <= FlyCount; n += 1)
            {
                int cell_count;
                
                // Seeds the fill from this fly; when two flies share a pocket, the second seed
                // finds no neighbouring gas and its loop ends after one scan.
                Field[FliesX.NullBasedArray[n - 1], FliesY.NullBasedArray[n - 1]] = FreeCell;
                do
                {
                    // cell_count restarts at 1 on each scan, so a value above 1 means this scan
                    // turned at least one GasCell back into FreeCell.
                    cell_count = 1;
                    for (j = 1; j <= CellsHeight - 2; j += 1)
                    {
                        for (i = 1; i <= CellsWidth - 2; i += 1)
                        {
                            if (Field[i, j] == FreeCell)
                            {
                                // The neighbour indexes i ± 1 and j ± 1 reach at most the border,
                                // which holds OldWebCell and is never turned into gas.
                                if (Field[i - 1, j] == GasCell)
                                {
                                    Field[i - 1, j] = FreeCell;
                                    cell_count += 1;
                                }
                                if (Field[i + 1, j] == GasCell)
                                {
                                    Field[i + 1, j] = FreeCell;
                                    cell_count += 1;
                                }
                                if (Field[i, j - 1] == GasCell)
                                {
                                    Field[i, j - 1] = FreeCell;
                                    cell_count += 1;
                                }
                                if (Field[i, j + 1] == GasCell)
                                {
                                    Field[i, j + 1] = FreeCell;
                                    cell_count += 1;
                                }
                            }
                            // After the first cell that frees a neighbour, both loops are left and
                            // the do loop rescans from row 1. Example: seed at (5,5) with gas at
                            // (6,5) and (7,5): scan one frees (6,5), scan two frees (7,5), and
                            // scan three frees nothing and ends the fill.
                            if (cell_count > 1) break;
                        }
                        if (cell_count > 1) break;
                    }
                } while (!(cell_count == 1));
            }
            // Gas not reached from any fly is enclosed and becomes web, which raises the fill
            // percentage counted in MainCycle.
            for (j = 1; j <= CellsHeight - 2; j += 1)
            {
                for (i = 1; i <= CellsWidth - 2; i += 1)
                {
                    if (Field[i, j] == GasCell)
                    {
                        Field[i, j] = OldWebCell;
                    }
                }
            }

            for (j = 1; j <= CellsHeight - 2; j += 1)
            {
                // цикл по столбцам
                for (i = 1; i <= CellsWidth - 2; i += 1)
                {
                    switch (Field[i, j])
                    {
                        case FreeCell:
                            GraphABC.GraphABC.SetBrushColor(Color.Peru);
                            break;
                        case OldWebCell:
                            GraphABC.GraphABC.SetBrushColor(Color.White);
                            break;
                        case NewWebCell:
                            GraphABC.GraphABC.SetBrushColor(Color.BurlyWood);
                            break;
                        case GasCell:
                            GraphABC.GraphABC.SetBrushColor(Color.Blue);
                            break;
                    }
                    // Each cell covers pixels i * Cell to (i + 1) * Cell - 1; with Cell 32, column
                    // 3 spans pixels 96 to 127.
                    GraphABC.GraphABC.Rectangle(i * Cell, j * Cell, (i + 1) * Cell - 1, (j + 1) * Cell - 1);
                }
            }
        }

        /// <summary>
        /// Количество цитат на заставке.
        /// </summary>
        public const int TotalMessages = 5;

        /// <summary>
        /// Shows the title screen: a background picture, the title, a key hint, credits and one of
        /// TotalMessages quotes picked by Random. It then blocks the calling thread for QuoteDelay
        /// milliseconds. The text positions are fixed pixel offsets from the window centre and
        /// bottom.
        /// </summary>
        public static void DrawFirstScreen()
        {
            string message = "";
            Image = new Picture("SpiderQuote.png");
            Image.Draw(0, 0);
            // Заголовок
            GraphABC.GraphABC.SetFontSize(30);
            GraphABC.GraphABC.TextOut(Width / 2 - 50, 20, "MuHonix");
            GraphABC.GraphABC.SetFontSize(20);
            GraphABC.GraphABC.SetFontColor(Color.Red);
            GraphABC.GraphABC.TextOut(Width / 2 - 320, Height - 200, "Вы же умеете нажимать клавиши W, S, A, D?");
            GraphABC.GraphABC.SetFontColor(Color.Black);
            GraphABC.GraphABC.TextOut(Width / 2 - 400, Height - 70, "© 2020-21 Иванова Мария & Пётр С. Смирнов");
            GraphABC.GraphABC.TextOut(Width / 2 - 300, Height - 30, "© 1986 Эндрю Ллойд Уэббер (музыка)");
            PABCSystem.PABCSystem.Randomize();
            switch (PABCSystem.PABCSystem.Random(MuHonix.TotalMessages))
            {
                case 0:
                    message = "Хочу кушоцъ... запеканку из мух!";
                    break;
                case 1:
                    message = "Время обеда - пора похрустеть мухами!";
                    break;
                case 2:
                    message = "Мухи - очень уж вкусный предмет!";
                    break;
                case 3:
                    message = "Мммухи, хорошо-о-о ли вам меня ви-и-и-дно?";
                    break;
                case 4:
                    message = "Хочу муховый омлет!";
                    break;
                default:
                    break;
            }
            GraphABC.GraphABC.SetFontColor(Color.Blue);
            // Centres the quote by subtracting its measured width, which depends on the font size
            // 20 set above.
            GraphABC.GraphABC.TextOut((Width - GraphABC.GraphABC.TextWidth(message)) / 2, 300, message);
            System.Threading.Thread.Sleep(MuHonix.QuoteDelay);
        }

        /// <summary>
        /// Draws three menu captions in the top-right corner, the first on a different background.
        /// It pauses three seconds and returns 1 without reading any input.
        /// </summary>
        public static int DrawMenu()
        {
            GraphABC.GraphABC.SetBrushColor(Color.DarkCyan);
            GraphABC.GraphABC.TextOut(Width - 250, 10, "Начать игру      ");
            GraphABC.GraphABC.SetBrushColor(Color.Peru);
            GraphABC.GraphABC.TextOut(Width - 250, 60, "Закончить игру");
            GraphABC.GraphABC.TextOut(Width - 250, 110, "Об авторах");
            System.Threading.Thread.Sleep(3000);
            return 1;
        }

        /// <summary>
        /// Starts a level. It resets Field so that the interior is FreeCell and the one-cell border
        /// is OldWebCell, then paints every cell. It puts the spider on a random corner and places
        /// FlyCount flies at random interior cells with random diagonal directions and the stuck
        /// flag cleared.
        /// </summary>
        public static void DrawField()
        {
            int i;
            int j;
            // цикл по рядам
            for (j = 1; j <= CellsHeight - 2; j += 1)
            {
                // цикл по столбцам
                for (i = 1; i <= CellsWidth - 2; i += 1)
                {
                    Field[i, j] = FreeCell;
                }
            }

            // The border is where the spider walks without laying trail and what flies bounce off;
            // it also gives the neighbour lookups in FloodRegion cells to read at the edges.
            for (j = 0; j <= CellsHeight - 1; j += 1)
            {
                Field[0, j] = OldWebCell;
                Field[CellsWidth - 1, j] = OldWebCell;
            }
            for (i = 0; i <= CellsWidth - 1 ; i += 1)
            {
                Field[i, 0] = OldWebCell;
                Field[i, CellsHeight - 1] = OldWebCell;
            }
            GraphABC.GraphABC.SetPenColor(Color.Peru);
            for (j = 0; j <= CellsHeight - 1; j += 1)
            {
                // цикл по столбцам
                for (i = 0; i <= CellsWidth - 1; i += 1)
                {
                    if (Field[i, j] == OldWebCell)
                        GraphABC.GraphABC.SetBrushColor(Color.White);
                    else
                        GraphABC.GraphABC.SetBrushColor(Color.Peru);
                    GraphABC.GraphABC.Rectangle(i * Cell, j * Cell, (i + 1) * Cell - 1, (j + 1) * Cell - 1);
                }
            }
            // Motion is cleared so that the spider waits for a new key at the start of each level.
            SpiderIsInMotion = false;
            PABCSystem.PABCSystem.Randomize();
            switch (PABCSystem.PABCSystem.Random(4))
            {
                case 0:
                    // Width / Cell - 1 equals CellsWidth - 1, the right border column, so all four
                    // choices are corners of the border.
                    SpiderX = Width / Cell - 1;
                    SpiderY = 0;
                    break;
                case 1:
                    SpiderX = Width / Cell - 1;
                    SpiderY = CellsHeight - 1;
                    break;
                case 2:
                    SpiderX = 0;
                    SpiderY = CellsHeight - 1;
                    break;
                case 3:
                    SpiderX = 0;
                    SpiderY = 0;
                    break;
            }
            GraphABC.GraphABC.SetBrushColor(Color.DarkBlue);
            GraphABC.GraphABC.FillCircle(SpiderX * Cell + Cell / 2, SpiderY * Cell + Cell / 2, SpiderSize);
            GraphABC.GraphABC.SetBrushColor(Color.Purple);
            for (i = 1; i <= FlyCount; i += 1)
            {
                // Random(n) yields 0 to n - 1, so X lies in 2 to CellsWidth - 2; with CellsWidth
                // 40 that is 2 to 38, and column 38 is the last interior one.
                FliesX.NullBasedArray[i - 1] = 2 + PABCSystem.PABCSystem.Random(CellsWidth - 2 - 1);
                // Y lies in 2 to CellsHeight - 3, so a fly never starts on the first or last
                // interior row; with CellsHeight 22 that is rows 2 to 19.
                FliesY.NullBasedArray[i - 1] = 2 + PABCSystem.PABCSystem.Random(CellsHeight - 3 - 1);
                // Values 0 to 3 map to NorthEast, NorthWest, SouthWest and SouthEast.
                FliesDir.NullBasedArray[i - 1] = PABCSystem.PABCSystem.Random(4);
                FliesStuck.NullBasedArray[i - 1] = false;
                // The fly is drawn as a 24 by 14 pixel ellipse inside its cell.
                GraphABC.GraphABC.FillEllipse(FliesX.NullBasedArray[i - 1] * Cell + 6, FliesY.NullBasedArray[i - 1] * Cell + 10, FliesX.NullBasedArray[i - 1] * Cell + 30, FliesY.NullBasedArray[i - 1] * Cell + 24);
            }
        }

        /// <summary>
        /// Plays one level as a loop of ticks until Esc is stored in PressedKey or the web covers
        /// MaxPercent of the interior. Each tick updates the time display, moves or bounces every
        /// fly, steps the spider when it is in motion, recounts the filled share and sleeps
        /// FlyDelay milliseconds. It then shows the result and waits LevelDelay milliseconds.
        /// </summary>
        public static void MainCycle()
        {
            string MessageString = "";
            int DirX = 0;
            int DirY = 0;
            int NewX = 0;
            int NewY = 0;
            // Last web cell the spider stood on while moving, where a lost life sends it back;
            // until first set it is the top-left corner.
            int SafeX = 0;
            int SafeY = 0;
            int FlyNumber;
            int TimeCount;
            int i;
            int j;

            int LevelPercent;
            int RegionPercent;
            LevelComplete = false;
            TimeCount = 1;
            do
            {
                // Reset on each tick; it becomes true if any fly touched the trail or the spider
                // during this tick.
                bool FlyMet = false;
                GraphABC.GraphABC.SetBrushColor(StatsColor);
                GraphABC.GraphABC.SetFontColor(TextColor);
                // After 25 ticks this shows 100 * 25 / 1000 = 2; the picture pauses and the
                // drawing time are not counted.
                MessageString = PABCSystem.PABCSystem.Concat("Время игры: ", FlyDelay * TimeCount / 1000) + " ";
                GraphABC.GraphABC.TextOut(Width / 4 * 0, Height - 64, MessageString);
                // цикл по мухам
                for (FlyNumber = 1; FlyNumber <= FlyCount; FlyNumber += 1)
                {
                    switch (FliesDir.NullBasedArray[FlyNumber - 1])
                    {
                        case NorthEast:
                            DirX = 1;
                            DirY = -1;
                            break;
                        case NorthWest:
                            DirX = -1;
                            DirY = -1;
                            break;
                        case SouthWest:
                            DirX = -1;
                            DirY = 1;
                            break;
                        case SouthEast:
                            DirX = 1;
                            DirY = 1;
                            break;
                    }
                    // Flies move one cell diagonally per tick; because old web stops a fly before
                    // it steps onto the border, a fly stays within the interior.
                    NewX = FliesX.NullBasedArray[FlyNumber - 1] + DirX;
                    NewY = FliesY.NullBasedArray[FlyNumber - 1] + DirY;
                    if (NewX < 0) NewX = 0;
                    if (NewY < 0) NewY = 0;
                    if (NewX > CellsWidth) NewX = CellsWidth;
                    if (NewY > CellsHeight) NewY = CellsHeight;
                    GraphABC.GraphABC.SetBrushColor(GameColor);
                    GraphABC.GraphABC.SetPenColor(GameColor);
                    // Erases the fly at its old cell with the game colour, inset by one pixel,
                    // before it moves.
                    GraphABC.GraphABC.Rectangle(FliesX.NullBasedArray[FlyNumber - 1] * Cell + 1, FliesY.NullBasedArray[FlyNumber - 1] * Cell + 1, FliesX.NullBasedArray[FlyNumber - 1] * Cell + Cell - 1, FliesY.NullBasedArray[FlyNumber - 1] * Cell + Cell - 2);
                    // Checked before the fly moves: a contact is a fly heading into a trail cell,
                    // or the spider standing on the fly's current cell.
                    if (Field[NewX, NewY] == NewWebCell || SpiderX == FliesX.NullBasedArray[FlyNumber - 1] && SpiderY == FliesY.NullBasedArray[FlyNumber - 1])
                    {
                        FlyMet = true;
                        if (SpiderX == FliesX.NullBasedArray[FlyNumber - 1] && SpiderY == FliesY.NullBasedArray[FlyNumber - 1])
                            Image = new Picture("FlySlapsSpiderOnFace.png");
                        else
                        {
                            switch (PABCSystem.PABCSystem.Random(3))
                            {
                                case 0:
                                    Image = new Picture("WhyAreYouDoingSo.png");
                                    break;
                                case 1:
                                    Image = new Picture("SpiderBite.png");
                                    break;
                                case 2:
                                    Image = new Picture("SpiderManiac.png");
                                    break;
                            }
                        }
                        // The window is saved before the picture is drawn over the field and
                        // loaded back afterwards, so the overlay disappears without redrawing
                        // Field.
                        GraphABC.GraphABC.SaveWindow(ScreenShot);
                        Image.Draw((Width - Image.Width) / 2, (CellsHeight * Cell - Image.Height) / 2);
                        System.Console.Beep(250, 200);
                        System.Console.Beep(300, 800);
                        System.Threading.Thread.Sleep(500);
                        GraphABC.GraphABC.LoadWindow(ScreenShot);
                    }
                    // A fly moves onto any cell except OldWebCell, trail included; facing old web,
                    // it stays put for this tick and only changes direction.
                    if (Field[NewX, NewY] != OldWebCell)
                    {
                        FliesX.NullBasedArray[FlyNumber - 1] = NewX;
                        FliesY.NullBasedArray[FlyNumber - 1] = NewY;
                    }
                    else
                    {
                        // The cell one step vertically along the heading decides the bounce: if it
                        // is free, the horizontal part flips (NorthEast becomes NorthWest);
                        // otherwise the vertical part flips (NorthEast becomes SouthEast). A trail
                        // cell there counts as not free.
                        if (Field[FliesX.NullBasedArray[FlyNumber - 1], FliesY.NullBasedArray[FlyNumber - 1] + DirY] == FreeCell)
                        {
                            switch (FliesDir.NullBasedArray[FlyNumber - 1])
                            {
                                case NorthEast:
                                    FliesDir.NullBasedArray[FlyNumber - 1] = NorthWest;
                                    break;
                                case NorthWest:
                                    FliesDir.NullBasedArray[FlyNumber - 1] = NorthEast;
                                    break;
                                case SouthWest:
                                    FliesDir.NullBasedArray[FlyNumber - 1] = SouthEast;
                                    break;
                                case SouthEast:
                                    FliesDir.NullBasedArray[FlyNumber - 1] = SouthWest;
                                    break;
                            }
                        }
                        else
                        {
                            switch (FliesDir.NullBasedArray[FlyNumber - 1])
                            {
                                case NorthEast:
                                    FliesDir.NullBasedArray[FlyNumber - 1] = SouthEast;
                                    break;
                                case NorthWest:
                                    FliesDir.NullBasedArray[FlyNumber - 1] = SouthWest;
                                    break;
                                case SouthWest:
                                    FliesDir.NullBasedArray[FlyNumber - 1] = NorthWest;
                                    break;
                                case SouthEast:
                                    FliesDir.NullBasedArray[FlyNumber - 1] = NorthEast;
                                    break;
                            }
                        }
                        // Uses DirX and DirY from before the bounce: when all four diagonal
                        // neighbours are old web, every heading is blocked; FliesStuck makes the
                        // caught picture show only once per fly.
                        if (Field[FliesX.NullBasedArray[FlyNumber - 1] + DirX, FliesY.NullBasedArray[FlyNumber - 1] + DirY] == OldWebCell && Field[FliesX.NullBasedArray[FlyNumber - 1] - DirX, FliesY.NullBasedArray[FlyNumber - 1] - DirY] == OldWebCell && Field[FliesX.NullBasedArray[FlyNumber - 1] - DirX, FliesY.NullBasedArray[FlyNumber - 1] + DirY] == OldWebCell && Field[FliesX.NullBasedArray[FlyNumber - 1] + DirX, FliesY.NullBasedArray[FlyNumber - 1] - DirY] == OldWebCell && !FliesStuck.NullBasedArray[FlyNumber - 1])
                        {
                            FliesStuck.NullBasedArray[FlyNumber - 1] = true;
                            Image = new Picture("FlyIsCaught.png");
                            GraphABC.GraphABC.SaveWindow(ScreenShot);
                            Image.Draw((Width - Image.Width) / 2, (CellsHeight * Cell - Image.Height) / 2);
                            System.Console.Beep(1000, 200);
                            System.Console.Beep(1300, 800);
                            System.Threading.Thread.Sleep(500);
                            GraphABC.GraphABC.LoadWindow(ScreenShot);
                        }
                    }
                    GraphABC.GraphABC.SetBrushColor(Color.Purple);
                    GraphABC.GraphABC.FillEllipse(FliesX.NullBasedArray[FlyNumber - 1] * Cell + 6, FliesY.NullBasedArray[FlyNumber - 1] * Cell + 10, (FliesX.NullBasedArray[FlyNumber - 1] + 1) * Cell - 6, FliesY.NullBasedArray[FlyNumber - 1] * Cell + 24);
                }
                // The spider steps, and lives are lost, only while SpiderIsInMotion is set; a fly
                // contact during a tick when the spider stands still does not cost a life.
                if (SpiderIsInMotion == true)
                {
                    switch (SpiderDir)
                    {
                        case North:
                            DirX = 0;
                            DirY = -1;
                            break;
                        case South:
                            DirX = 0;
                            DirY = 1;
                            break;
                        case West:
                            DirX = -1;
                            DirY = 0;
                            break;
                        case East:
                            DirX = 1;
                            DirY = 0;
                            break;
                    }
                    NewX = SpiderX + DirX;
                    NewY = SpiderY + DirY;
                    if (NewX < 0) NewX = 0;
                    if (NewY < 0) NewY = 0;
                    // Clamps to valid indexes, so a push outward at the border leaves the spider
                    // in place.
                    if (!(NewX < CellsWidth)) NewX = CellsWidth - 1;
                    if (!(NewY < CellsHeight)) NewY = CellsHeight - 1;
                    GraphABC.GraphABC.SetPenColor(Color.Peru);
                    // Leaving a free cell lays trail behind the spider, unless a fly contact
                    // happened this tick, which leads to the branch that costs a life.
                    if (Field[SpiderX, SpiderY] == FreeCell && !FlyMet)
                    {
                        Field[SpiderX, SpiderY] = NewWebCell;
                        GraphABC.GraphABC.SetBrushColor(Color.BurlyWood);
                        GraphABC.GraphABC.Rectangle(SpiderX * Cell, SpiderY * Cell, (SpiderX + 1) * Cell - 1, (SpiderY + 1) * Cell - 1);

                        // Right after the assignment above, the current cell is trail, so in
                        // effect FloodRegion runs when the next step lands on old web and closes
                        // the trail.
                        if (Field[SpiderX, SpiderY] == NewWebCell && Field[NewX, NewY] == OldWebCell)
                        {
                        FloodRegion();
                        }
                        SpiderX = NewX;
                        SpiderY = NewY;
                    }
                    else
                    {
                        // Standing on trail means the spider walked into its own web. In that
                        // case, or after a fly contact, a life is lost, motion stops, the spider
                        // returns to SafeX and SafeY, and the whole trail reverts to free cells.
                        if (Field[SpiderX, SpiderY] == NewWebCell || FlyMet == true)
                        {
                            SpiderLives -= 1;
                            if (SpiderLives < 0) SpiderLives = 0;
                            LivesString = PABCSystem.PABCSystem.Concat("", SpiderLives) + " ";
                            GraphABC.GraphABC.SetBrushColor(StatsColor);
                            GraphABC.GraphABC.SetFontColor(TextColor);
                            GraphABC.GraphABC.TextOut(Width / 4 * 1 + GraphABC.GraphABC.TextWidth(LivesString) / 2, Height - 64, LivesString);
                            // With no lives left, Esc is stored as the pressed key, which ends
                            // this loop and the level loop in RunGame.
                            if (SpiderLives <= 0) PressedKey = PABCSystem.PABCSystem.Chr(27);
                            SpiderIsInMotion = false;
                            NewX = SafeX;
                            NewY = SafeY;
                            if (Field[SpiderX, SpiderY] == NewWebCell)
                            {
                                GraphABC.GraphABC.SaveWindow(ScreenShot);
                                Image = new Picture("SpiderSuicide.png");
                                Image.Draw((Width - Image.Width) / 2, (CellsHeight * Cell - Image.Height) / 2);
                                System.Console.Beep(300, 200);
                                System.Console.Beep(250, 800);
                                System.Threading.Thread.Sleep(500);
                                GraphABC.GraphABC.LoadWindow(ScreenShot);
                            }
                            for (j = 1; j <= CellsHeight - 1; j += 1)
                            {
                                for (i = 1; i <= CellsWidth - 1; i += 1)
                                {
                                    if (Field[i, j] == NewWebCell)
                                    {
                                        Field[i, j] = FreeCell;
                                        GraphABC.GraphABC.SetBrushColor(Color.Peru);
                                        GraphABC.GraphABC.Rectangle(i * Cell, j * Cell, (i + 1) * Cell - 1, (j + 1) * Cell - 1);
                                    }
                                }
                            }
                            GraphABC.GraphABC.SetBrushColor(Color.Peru);
                        }
                        else
                        {
                            // On old web with no fly contact, the current cell becomes the return
                            // point for a later lost life.
                            SafeX = SpiderX;
                            SafeY = SpiderY;
                            GraphABC.GraphABC.SetBrushColor(Color.White);
                        }
                        // Repaints the cell being left, in the colour chosen by the branch above,
                        // before the spider is drawn at its new cell.
                        GraphABC.GraphABC.Rectangle(SpiderX * Cell, SpiderY * Cell, (SpiderX + 1) * Cell - 1, (SpiderY + 1) * Cell - 1);
                        SpiderX = NewX;
                        SpiderY = NewY;
                    }
                    GraphABC.GraphABC.SetBrushColor(Color.DarkBlue);
                    GraphABC.GraphABC.FillCircle(SpiderX * Cell + Cell / 2, SpiderY * Cell + Cell / 2, SpiderSize);
                }
                RegionPercent = 0;
                for (j = 1; j <= CellsHeight - 2; j += 1)
                {
                    for (i = 1; i <= CellsWidth - 2; i += 1)
                    {
                        if (Field[i, j] == OldWebCell) RegionPercent += 1;
                    }
                }
                GraphABC.GraphABC.SetBrushColor(StatsColor);
                GraphABC.GraphABC.SetFontColor(TextColor);
                // Integer share of interior cells that are old web: with a 38 by 20 interior (760
                // cells) and 570 web cells, 57000 / 760 = 75, which reaches MaxPercent.
                LevelPercent = RegionPercent * 100 / ((CellsHeight - 2) * (CellsWidth - 2));
                MessageString = PABCSystem.PABCSystem.Concat("", LevelPercent) + "% ";
                GraphABC.GraphABC.TextOut(Width / 4 * 2 + GraphABC.GraphABC.TextWidth("Заполнено: 100%") / 2, Height - 64, MessageString);
                if (LevelPercent >= MaxPercent) LevelComplete = true;
                System.Threading.Thread.Sleep(FlyDelay);
                TimeCount += 1;
            } while (!(PressedKey == PABCSystem.PABCSystem.Chr(27) || LevelComplete == true));
            GraphABC.GraphABC.SetBrushColor(StatsColor);
            // LevelComplete separates a finished level from an exit by Esc or by losing all lives.
            if (LevelComplete == true)
            {
                GraphABC.GraphABC.SetFontColor(Color.Cyan);
                MessageString = " Уровень завершён! ";
            }
            else
            {
                GraphABC.GraphABC.SetFontColor(Color.Red);
                MessageString = " Игра закончена! ";
            }
            GraphABC.GraphABC.TextOut(Width / 2 - 100, Height / 2 - Cell, MessageString);
            System.Threading.Thread.Sleep(LevelDelay);
        }

        /// <summary>
        /// Runs the whole game. It sizes the grid from the maximized window, starts the music,
        /// shows the title screen and hooks KeyDown. It then plays levels until Esc is stored or
        /// FlyCount exceeds MaxFlyCount. Each completed level adds one fly, so levels run with 2 to
        /// 10 flies, nine in all. The end picture appears only if the last level was completed, and
        /// the screenshot file is deleted before a final four-second pause.
        /// </summary>
        public static void RunGame()
        {
            GraphABC.GraphABC.MaximizeWindow();
            Width = GraphABC.GraphABC.WindowWidth();
            Height = GraphABC.GraphABC.WindowHeight();
            // Leaves two cell rows for the stats line: with Height 768, 768 / 32 - 2 = 22 rows,
            // and the stats text at Height - 64 = 704 starts just below row 21.
            CellsHeight = Height / Cell - 2;
            CellsWidth = Width / Cell;
            // Field is resized here, once the window size is known and before DrawField indexes
            // it.
            MuHonix.Field = PABCSystem.PABCSystem.CopyWithSize(MuHonix.Field, new int[MuHonix.CellsWidth, MuHonix.CellsHeight]);
            GraphABC.GraphABC.SetBrushColor(MenuColor);
            GraphABC.GraphABC.Rectangle(0, 0, Width - 1, Height - 1);
            MusicFile = "Music1.mp3";
            MusicFile = PABCSystem.PABCSystem.ExpandFileName(MuHonix.MusicFile);
            Sounds.Sounds.PlaySound(MuHonix.MusicFile);
            GraphABC.GraphABC.SetFontSize(20);
            GraphABC.GraphABC.SetFontStyle(FontStyleType.fsBold);
            MuHonix.DrawFirstScreen();
            GraphABC.GraphABC.Rectangle(0, 0, Width - 1, Height - 1);
            GraphABC.GraphABC.OnKeyPress = MuHonix.KeyDown;
            MuHonix.FlyCount = MuHonix.MinFlyCount;
            MuHonix.LevelNumber = 1;
            do
            {
                GraphABC.GraphABC.SetBrushColor(StatsColor);
                GraphABC.GraphABC.Rectangle(0, 0, Width - 1, Height - 1);
                MuHonix.DrawField();
                GraphABC.GraphABC.SetBrushColor(StatsColor);
                GraphABC.GraphABC.SetFontColor(TextColor);
                // Shows full lives at each level start, then the level number at the right edge.
                LivesString = PABCSystem.PABCSystem.Concat("", MaxLives) + " ";
                GraphABC.GraphABC.TextOut(Width / 4 * 1 + GraphABC.GraphABC.TextWidth(LivesString) / 2, Height - 64, LivesString);
                LivesString = PABCSystem.PABCSystem.Concat("", MuHonix.LevelNumber) + " ";
                GraphABC.GraphABC.TextOut(Width / 4 * 4 - GraphABC.GraphABC.TextWidth(LivesString), Height - 64, LivesString);
                // Lives are refilled and the stored key is cleared before every level.
                MuHonix.SpiderLives = MaxLives;
                MuHonix.PressedKey = PABCSystem.PABCSystem.Chr(0);
                MainCycle();
                // After Esc or the loss of all lives the level does not advance, and the loop
                // condition sees Esc and stops.
                if (LevelComplete == true)
                {
                    MuHonix.FlyCount += 1;
                    MuHonix.LevelNumber += 1;
                }
            } while (!(MuHonix.PressedKey == PABCSystem.PABCSystem.Chr(27) || MuHonix.FlyCount > MaxFlyCount));
            if (LevelComplete == true)
            {
                GraphABC.GraphABC.SetBrushColor(MenuColor);
                GraphABC.GraphABC.Rectangle(0, 0, Width - 1, Height - 1);
                MuHonix.Image = new Picture("EndGame.png");
                MuHonix.Image.Draw((Width - MuHonix.Image.Width) / 2, (CellsHeight * MuHonix.Cell - MuHonix.Image.Height) / 2);
                GraphABC.GraphABC.SetFontColor(Color.Black);
                GraphABC.GraphABC.TextOut(200, 100, "Я наелся!");
            }
            // Removes the file that SaveWindow wrote during play.
            PABCSystem.PABCSystem.DeleteFile(ScreenShot);
            System.Threading.Thread.Sleep(4000);
        }

        /// <summary>
        /// Sets up the library modules once; later calls return at once. The flag is set first,
        /// then the runtime leaves console mode, the Russian locale is added to the configuration,
        /// and the four modules are initialized in this order.
        /// </summary>
        public static void EnsureInitialized()
        {
            if (!IsInitialized)
            {
                IsInitialized = true;
                PABCSystem.PABCSystem.IsConsoleApplication = false;
                PABCSystem.PABCSystem.__CONFIG__.Add("locale", "ru");
                PABCSystem.PABCSystem.__CONFIG__.Add("full_locale", "ru-RU");
                PABCSystem_implementation______.PABCSystem_implementation______.__InitModule__();
                PABCExtensions_implementation______.PABCExtensions_implementation______.__InitModule__();
                GraphABCHelper_implementation______.GraphABCHelper_implementation______.__InitModule__();
                GraphABC_implementation______.GraphABC_implementation______.__InitModule__();
            }
        }

        /// <summary>
        /// Sets the colour fields and the empty strings, and creates each fly array only if it is
        /// still null, so a second call keeps the flies already stored.
        /// </summary>
        public static void InitializeDefaults()
        {
            QuoteColor = Color.Blue;
            GameColor = Color.Peru;
            MenuColor = Color.LightCyan;
            StatsColor = Color.SaddleBrown;
            TextColor = Color.Yellow;
            NewWebColor = Color.BurlyWood;
            OldWebColor = Color.White;
            if (FliesDir == null) FliesDir = new FlyDirectionArray();
            if (FliesX == null) FliesX = new FlyXArray();
            if (FliesY == null) FliesY = new FlyYArray();
            if (FliesStuck == null) FliesStuck = new FlyStuckArray();
            LivesString = "";
            MusicFile = "";
        }
    }

    /// <summary>
    /// Marker attribute without members, placed on MuHonix.
    /// </summary>
    public class GameInfoAttribute : System.Attribute { }
}
