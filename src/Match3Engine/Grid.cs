/*
 * A width by height table of values addressed by column and row. Reading outside the table gives
 * the default value given at construction instead of throwing, so neighbour lookups at the field
 * edge need no bounds checks; writing outside it is ignored.
 */
namespace Match3Engine
{
    public class Grid<T>
    {
        private readonly T[,] _cells;
        private readonly T _defaultValue;

        public int Width { get; private set; }
        public int Height { get; private set; }

        public Grid(int width, int height, T defaultValue)
        {
            Width = width;
            Height = height;
            _defaultValue = defaultValue;
            _cells = new T[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    _cells[x, y] = defaultValue;
                }
            }
        }

        public bool Contains(int x, int y)
        {
            return x >= 0 && x < Width && y >= 0 && y < Height;
        }

        public T this[int x, int y]
        {
            get { return Contains(x, y) ? _cells[x, y] : _defaultValue; }
            set
            {
                if (Contains(x, y))
                {
                    _cells[x, y] = value;
                }
            }
        }
    }
}
