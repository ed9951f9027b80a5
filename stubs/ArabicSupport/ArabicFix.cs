// Stand-in for the ArabicSupport text shaper: reverses the characters for a left-to-right renderer;
// letters are not joined.
using System;

namespace ArabicSupport
{
    public static class ArabicFix
    {
        public static string Fix(string text)
        {
            char[] letters = text.ToCharArray();
            Array.Reverse(letters);
            return new string(letters);
        }
    }
}

namespace ArabicSupport.Extra.FaExtended { }
