/*
 * The level's board as plain data, one table per kind of content, indexed [x, y] with y growing
 * upwards. FieldAssistant fills the tables from the level file while it builds the slots and
 * pieces, and the pieces keep them up to date (a block writes its level, a lock its power).
 * chips holds the chip id put on each cell at the start: before FirstChipGeneration it holds the
 * level file's code (0 = a random berry, n > 0 = chip id n - 1, below 0 = no chip); afterwards the
 * chip id itself, or -1 for no chip.
 */
namespace Match3Engine
{
    public class Field
    {
        public int width;
        public int height;

        public bool[,] slots;
        public bool[,] water;
        public bool[,] wallsH;
        public bool[,] wallsV;
        public bool[,] lizardHole;

        public int[,] chips;
        public int[,] blocks;
        public int[,] jellies;
        public int[,] lockchip;
        public int[,] honey;
        public int[,] photo;
        public int[,] portals;
        public int[,] snails;
        public int[,] transporters;
        public int[,] collectors;
        public int[,] gnomes;

        public Field(int width, int height)
        {
            this.width = width;
            this.height = height;

            slots = new bool[width, height];
            water = new bool[width, height];
            wallsH = new bool[width, height];
            wallsV = new bool[width, height];
            lizardHole = new bool[width, height];

            chips = new int[width, height];
            blocks = new int[width, height];
            jellies = new int[width, height];
            lockchip = new int[width, height];
            honey = new int[width, height];
            photo = new int[width, height];
            portals = new int[width, height];
            snails = new int[width, height];
            transporters = new int[width, height];
            collectors = new int[width, height];
            gnomes = new int[width, height];
        }

        bool Inside(int x, int y)
        {
            return x >= 0 && x < width && y >= 0 && y < height;
        }

        public bool GetSlot(int x, int y)
        {
            return Inside(x, y) && slots[x, y];
        }

        public bool GetWater(int x, int y)
        {
            return Inside(x, y) && water[x, y];
        }

        /// <summary>
        /// The chip id on a cell, or -1 when the cell is outside the board or holds none.
        /// </summary>
        public int GetChip(int x, int y)
        {
            if (!Inside(x, y))
            {
                return -1;
            }
            return chips[x, y];
        }

        /// <summary>
        /// Turns the level file's codes into chip ids. A cell without a slot gets no chip. A random
        /// cell gets a berry from ChipSet that does not complete a line of three with the cells
        /// already decided to its left and below, so the board starts without ready matches
        /// (when every colour would match, the last one drawn is kept).
        /// </summary>
        public void FirstChipGeneration()
        {
            bool[,] random = new bool[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (!slots[x, y] || chips[x, y] < 0)
                    {
                        chips[x, y] = -1;
                    }
                    else if (chips[x, y] == 0)
                    {
                        random[x, y] = true;
                    }
                    else
                    {
                        chips[x, y] = chips[x, y] - 1;
                    }
                }
            }

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (random[x, y])
                    {
                        chips[x, y] = GetRandomBerryWithoutMatch(x, y);
                    }
                }
            }
        }

        int GetRandomBerryWithoutMatch(int x, int y)
        {
            int id = ChipSet.GetRandomBerryId();
            for (int attempt = 0; attempt < 20; attempt++)
            {
                bool row = x >= 2 && chips[x - 1, y] == id && chips[x - 2, y] == id;
                bool column = y >= 2 && chips[x, y - 1] == id && chips[x, y - 2] == id;
                if (!row && !column)
                {
                    break;
                }
                id = ChipSet.GetRandomBerryId();
            }
            return id;
        }
    }
}
