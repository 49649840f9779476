// Stand-in for SimpleJSON's JSON entry point (SimpleJSON for Unity, not served by any registry).
namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
