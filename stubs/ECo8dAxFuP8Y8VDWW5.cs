/*
 * Stand-in for the class where the program hides its own strings (captions, control names, fonts).
 * By the user's rule nothing is decoded: each call answers a neutral placeholder made from its number.
 */
namespace ECo8dAxFuP8Y8VDWW5
{
    internal static class al
    {
        internal static string Ygi2Fh0hm(int n)
        {
            return "#" + n;
        }
    }
}
