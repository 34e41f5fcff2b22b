/*
 * Tests the game through its own static state while a GraphABC window is open. Each test resets
 * the shared MuHonix fields and builds a small bordered grid with SetUpField. It then places fly 0
 * or the spider by writing the static fields directly, runs FloodRegion, KeyDown or MainCycle, and
 * asserts on Field, the fly arrays, the lives and LevelComplete. All of this state is static and
 * outlives a single test, so every test relies on the reset that the constructor performs.
 */
using System.Linq;
using Xunit;

namespace MuHonix.Tests
{
    /// <summary>
    /// Проверки через код игры при открытом окне GraphABC (тесты запускаются под xvfb-run).
    /// </summary>
    public class MuHonixTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so both calls run before each one and undo
        /// whatever static state the previous test left behind.
        /// </summary>
        public MuHonixTests()
        {
            MuHonix.EnsureInitialized();
            MuHonix.InitializeDefaults();
        }

        /// <summary>
        /// Поле из DrawField, как в RunGame: рамка старой паутины, внутри свободно.
        /// </summary>
        static void SetUpField(int cellsWidth, int cellsHeight, int flyCount)
        {
            // The pixel width matches the grid columns exactly, but the height is two cells taller
            // than the grid rows; for 9 rows it is 11 cells.
            MuHonix.Width = cellsWidth * MuHonix.Cell;
            MuHonix.Height = (cellsHeight + 2) * MuHonix.Cell;
            MuHonix.CellsWidth = cellsWidth;
            MuHonix.CellsHeight = cellsHeight;
            // Field is indexed [column, row] and is freshly allocated, so DrawField starts from an
            // empty grid.
            MuHonix.Field = new int[cellsWidth, cellsHeight];
            MuHonix.FlyCount = flyCount;
            MuHonix.DrawField();
            MuHonix.SpiderLives = MuHonix.MaxLives;
            // Character 0 clears any Escape left in PressedKey by an earlier test, so MainCycle
            // does not stop before it has run.
            MuHonix.PressedKey = PABCSystem.PABCSystem.Chr(0);
        }

        static void PutFly(int x, int y, int direction)
        {
            // Only fly 0 is overwritten; with flyCount 1 it is the only fly, and its FliesStuck
            // entry is not touched here.
            MuHonix.FliesX.NullBasedArray[0] = x;
            MuHonix.FliesY.NullBasedArray[0] = y;
            MuHonix.FliesDir.NullBasedArray[0] = direction;
        }

        static void PutSpider(int x, int y, int direction)
        {
            MuHonix.SpiderX = x;
            MuHonix.SpiderY = y;
            MuHonix.SpiderDir = direction;
            // Sets the same pair that KeyDown sets for a steering key, so the spider moves as if
            // the player had pressed it.
            MuHonix.SpiderIsInMotion = true;
        }

        /// <summary>
        /// Escape, нажатый заранее, останавливает MainCycle после одного такта.
        /// </summary>
        static void OneTick()
        {
            MuHonix.KeyDown(PABCSystem.PABCSystem.Chr(27));
            MuHonix.MainCycle();
        }

        [Fact]
        public void StartGivesWindowAndFlyArrays()
        {
            Assert.True(GraphABC.GraphABC.WindowWidth() > 0);
            Assert.True(GraphABC.GraphABC.WindowHeight() > 0);
            Assert.Equal(MuHonix.MaxFlyCount, MuHonix.FliesX.NullBasedArray.Length);
            Assert.Equal(MuHonix.MaxFlyCount, MuHonix.FliesY.NullBasedArray.Length);
            Assert.Equal(MuHonix.MaxFlyCount, MuHonix.FliesDir.NullBasedArray.Length);
            Assert.Equal(MuHonix.MaxFlyCount, MuHonix.FliesStuck.NullBasedArray.Length);
        }

        [Fact]
        public void DrawFieldPutsBorderSpiderAndFlies()
        {
            // In a 12 by 9 grid the border is column 0 or 11 and row 0 or 8. The two spider checks
            // together mean the spider starts in one of the four corners, and every fly must lie
            // strictly inside, at x from 1 to 10 and y from 1 to 7.
            SetUpField(12, 9, MuHonix.MaxFlyCount);
            for (int i = 0; i < 12; i += 1)
                for (int j = 0; j < 9; j += 1)
                {
                    bool border = i == 0 || j == 0 || i == 11 || j == 8;
                    Assert.Equal(border ? MuHonix.OldWebCell : MuHonix.FreeCell, MuHonix.Field[i, j]);
                }
            Assert.Contains(MuHonix.SpiderX, new[] { 0, 11 });
            Assert.Contains(MuHonix.SpiderY, new[] { 0, 8 });
            for (int n = 0; n < MuHonix.FlyCount; n += 1)
            {
                Assert.InRange(MuHonix.FliesX.NullBasedArray[n], 1, 10);
                Assert.InRange(MuHonix.FliesY.NullBasedArray[n], 1, 7);
            }
        }

        [Fact]
        public void KeysOfBothLayoutsSteerAndEscapeIsKept()
        {
            // по направлениям North, West, South, East
            var keys = new[] { "WwЦц", "AaФф", "SsЫы", "DdВв" };
            // keys[direction] is indexed by the direction value, so North through East must be 0
            // to 3 in this order. Each string holds the Latin upper and lower letter and the
            // Cyrillic upper and lower letter on the same physical key.
            for (int direction = MuHonix.North; direction <= MuHonix.East; direction += 1)
                foreach (char key in keys[direction])
                {
                    // Resetting both fields before each press proves that KeyDown itself sets the
                    // direction and the motion.
                    MuHonix.SpiderDir = -1;
                    MuHonix.SpiderIsInMotion = false;
                    MuHonix.KeyDown(key);
                    Assert.Equal(direction, MuHonix.SpiderDir);
                    Assert.True(MuHonix.SpiderIsInMotion);
                }
            MuHonix.KeyDown(PABCSystem.PABCSystem.Chr(27));
            // Escape steers nothing but is stored in PressedKey, and the char compares equal to
            // 27.
            Assert.Equal(27, MuHonix.PressedKey);
        }

        [Fact]
        public void FloodRegionWallsOffThePartWithoutFly()
        {
            // The interior is columns 1 to 8 and rows 1 to 6. A new web line in column 4 cuts it
            // into columns 1 to 3 and 5 to 8, with the fly at (7,3) in the right part. The
            // expected result has columns 1 to 4 turned to old web and columns 5 to 8 left free.
            SetUpField(10, 8, 1);
            PutFly(7, 3, MuHonix.NorthEast);
            for (int j = 1; j <= 6; j += 1)
                MuHonix.Field[4, j] = MuHonix.NewWebCell;
            MuHonix.FloodRegion();
            for (int i = 1; i <= 8; i += 1)
                for (int j = 1; j <= 6; j += 1)
                    Assert.Equal(i <= 4 ? MuHonix.OldWebCell : MuHonix.FreeCell, MuHonix.Field[i, j]);
        }

        [Fact]
        public void FieldFilledTo75PercentCompletesLevel()
        {
            // The interior holds 8 × 6 = 48 cells, and filling columns 1 to 6 covers 36 of them.
            // That is exactly 75 percent, and the test expects this share to be enough to complete
            // the level.
            SetUpField(10, 8, 1);
            PutFly(7, 3, MuHonix.NorthEast);
            for (int i = 1; i <= 6; i += 1)
                for (int j = 1; j <= 6; j += 1)
                    MuHonix.Field[i, j] = MuHonix.OldWebCell;
            OneTick();
            Assert.True(MuHonix.LevelComplete);
        }

        [Fact]
        public void FlyMeetingNewWebTakesLifeAndWipesWeb()
        {
            // Column 3, rows 1 and 2, forms the trail of a spider heading south from the top
            // border, now at (3,3). The fly at (4,1) sits next to that trail and heads toward it.
            SetUpField(10, 8, 1);
            MuHonix.Field[3, 1] = MuHonix.NewWebCell;
            MuHonix.Field[3, 2] = MuHonix.NewWebCell;
            PutSpider(3, 3, MuHonix.South);
            PutFly(4, 1, MuHonix.SouthWest);
            OneTick();
            Assert.Equal(MuHonix.MaxLives - 1, MuHonix.SpiderLives);
            Assert.False(MuHonix.SpiderIsInMotion);
            Assert.DoesNotContain(MuHonix.NewWebCell, MuHonix.Field.Cast<int>());
            Assert.False(MuHonix.LevelComplete);
        }

        [Fact]
        public void LastLifeLostEndsCycleWithoutLevelComplete()
        {
            // There are no flies and only one life, and the spider stands on its own new web.
            // MainCycle runs without Escape, so the test also expects the cycle to end by itself
            // once the last life is gone.
            SetUpField(10, 8, 0);
            MuHonix.SpiderLives = 1;
            MuHonix.Field[3, 3] = MuHonix.NewWebCell;
            PutSpider(3, 3, MuHonix.East);
            MuHonix.MainCycle();
            Assert.Equal(0, MuHonix.SpiderLives);
            Assert.False(MuHonix.LevelComplete);
        }

        /// <summary>
        /// Both flies start next to the border and head north-west. At (1,3) only the side is
        /// blocked, so the fly turns north-east; at the corner (1,1) it reverses to south-west. On
        /// the tick of the bounce its x stays the same, and it is not marked as caught.
        /// </summary>
        [Theory]
        [InlineData(1, 3, MuHonix.NorthEast)]
        [InlineData(1, 1, MuHonix.SouthWest)]
        public void FlyBouncesOffOldWeb(int x, int y, int newDirection)
        {
            SetUpField(10, 8, 1);
            PutFly(x, y, MuHonix.NorthWest);
            OneTick();
            Assert.Equal(newDirection, MuHonix.FliesDir.NullBasedArray[0]);
            Assert.Equal(x, MuHonix.FliesX.NullBasedArray[0]);
            Assert.False(MuHonix.FliesStuck.NullBasedArray[0]);
        }

        [Fact]
        public void FlyWalledInOnFourDiagonalsIsCaught()
        {
            // Old web fills all four diagonal neighbours of (2,2) while the straight neighbours
            // stay free, so blocked diagonals alone are enough to catch the fly.
            SetUpField(10, 8, 1);
            PutFly(2, 2, MuHonix.NorthEast);
            MuHonix.Field[1, 1] = MuHonix.OldWebCell;
            MuHonix.Field[3, 1] = MuHonix.OldWebCell;
            MuHonix.Field[1, 3] = MuHonix.OldWebCell;
            MuHonix.Field[3, 3] = MuHonix.OldWebCell;
            OneTick();
            Assert.True(MuHonix.FliesStuck.NullBasedArray[0]);
        }
    }
}
