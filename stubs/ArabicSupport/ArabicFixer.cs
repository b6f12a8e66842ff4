// Stand-in for ArabicSupport (ArabicFixer): a small Arabic shaper written from Unicode's Arabic Presentation Forms-B (U+FE70-U+FEFF).
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    /// <summary>
    /// Gives Arabic text its display form for a left-to-right renderer: each letter takes its isolated,
    /// initial, medial or final form, lam then alef becomes the lam-alef ligature, and each line is put
    /// in right-to-left order, with runs of digits and Latin letters kept in their own order.
    /// </summary>
    public static class ArabicFixer
    {
        private const char Lam = '\u0644';
        private const char Tatweel = '\u0640';

        // Letter -> its isolated form in Presentation Forms-B; final = +1, initial = +2, medial = +3.
        private static readonly Dictionary<char, char> Isolated = new Dictionary<char, char>();
        // Letters that join on both sides (they have initial and medial forms).
        private static readonly HashSet<char> DualJoining = new HashSet<char>();
        // Alef forms that make a ligature after lam -> the isolated ligature (final = +1).
        private static readonly Dictionary<char, char> LamAlef = new Dictionary<char, char>
        {
            { '\u0622', '\uFEF5' }, // alef with madda
            { '\u0623', '\uFEF7' }, // alef with hamza above
            { '\u0625', '\uFEF9' }, // alef with hamza below
            { '\u0627', '\uFEFB' }, // alef
        };

        static ArabicFixer()
        {
            Add('\u0621', '\uFE80', false); // hamza (isolated form only)
            Add('\u0622', '\uFE81', false); // alef with madda
            Add('\u0623', '\uFE83', false); // alef with hamza above
            Add('\u0624', '\uFE85', false); // waw with hamza
            Add('\u0625', '\uFE87', false); // alef with hamza below
            Add('\u0626', '\uFE89', true);  // yeh with hamza
            Add('\u0627', '\uFE8D', false); // alef
            Add('\u0628', '\uFE8F', true);  // beh
            Add('\u0629', '\uFE93', false); // teh marbuta
            Add('\u062A', '\uFE95', true);  // teh
            Add('\u062B', '\uFE99', true);  // theh
            Add('\u062C', '\uFE9D', true);  // jeem
            Add('\u062D', '\uFEA1', true);  // hah
            Add('\u062E', '\uFEA5', true);  // khah
            Add('\u062F', '\uFEA9', false); // dal
            Add('\u0630', '\uFEAB', false); // thal
            Add('\u0631', '\uFEAD', false); // reh
            Add('\u0632', '\uFEAF', false); // zain
            Add('\u0633', '\uFEB1', true);  // seen
            Add('\u0634', '\uFEB5', true);  // sheen
            Add('\u0635', '\uFEB9', true);  // sad
            Add('\u0636', '\uFEBD', true);  // dad
            Add('\u0637', '\uFEC1', true);  // tah
            Add('\u0638', '\uFEC5', true);  // zah
            Add('\u0639', '\uFEC9', true);  // ain
            Add('\u063A', '\uFECD', true);  // ghain
            Add('\u0641', '\uFED1', true);  // feh
            Add('\u0642', '\uFED5', true);  // qaf
            Add('\u0643', '\uFED9', true);  // kaf
            Add('\u0644', '\uFEDD', true);  // lam
            Add('\u0645', '\uFEE1', true);  // meem
            Add('\u0646', '\uFEE5', true);  // noon
            Add('\u0647', '\uFEE9', true);  // heh
            Add('\u0648', '\uFEED', false); // waw
            Add('\u0649', '\uFEEF', false); // alef maksura
            Add('\u064A', '\uFEF1', true);  // yeh
        }

        private static void Add(char letter, char isolated, bool dualJoining)
        {
            Isolated.Add(letter, isolated);
            if (dualJoining)
            {
                DualJoining.Add(letter);
            }
        }

        public static string Fix(string text)
        {
            if (string.IsNullOrEmpty(text) || !HasArabicLetter(text))
            {
                return text;
            }
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                bool cr = line.EndsWith("\r");
                if (cr)
                {
                    line = line.Substring(0, line.Length - 1);
                }
                lines[i] = FixLine(line) + (cr ? "\r" : "");
            }
            return string.Join("\n", lines);
        }

        private static bool HasArabicLetter(string text)
        {
            foreach (char c in text)
            {
                if (Isolated.ContainsKey(c))
                {
                    return true;
                }
            }
            return false;
        }

        // Whether c joins to the letter after it (in reading order).
        private static bool JoinsForward(char c)
        {
            return DualJoining.Contains(c) || c == Tatweel;
        }

        // Whether c joins to the letter before it (in reading order).
        private static bool JoinsBackward(char c)
        {
            return (Isolated.ContainsKey(c) && c != '\u0621') || c == Tatweel;
        }

        private static string FixLine(string line)
        {
            // Shape, in reading order.
            var shaped = new StringBuilder(line.Length);
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                bool before = i > 0 && JoinsForward(line[i - 1]) && JoinsBackward(c);
                if (c == Lam && i + 1 < line.Length && LamAlef.ContainsKey(line[i + 1]))
                {
                    shaped.Append((char)(LamAlef[line[i + 1]] + (before ? 1 : 0)));
                    i++;
                    continue;
                }
                if (!Isolated.ContainsKey(c))
                {
                    shaped.Append(c);
                    continue;
                }
                bool after = DualJoining.Contains(c) && i + 1 < line.Length && JoinsBackward(line[i + 1]);
                int form = before && after ? 3 : after ? 2 : before ? 1 : 0;
                shaped.Append((char)(Isolated[c] + form));
            }

            // Right-to-left: reverse the whole line, then put each run of digits and Latin letters
            // (with the spaces and signs inside it) back in its own order.
            char[] chars = shaped.ToString().ToCharArray();
            System.Array.Reverse(chars);
            int start = 0;
            while (start < chars.Length)
            {
                if (!IsLeftToRight(chars[start]))
                {
                    start++;
                    continue;
                }
                int end = start;
                for (int k = start + 1; k < chars.Length && !IsRightToLeft(chars[k]); k++)
                {
                    if (IsLeftToRight(chars[k]))
                    {
                        end = k;
                    }
                }
                System.Array.Reverse(chars, start, end - start + 1);
                start = end + 1;
            }
            return new string(chars);
        }

        private static bool IsArabic(char c)
        {
            return (c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        // Arabic letters, in their plain or presentation forms.
        private static bool IsRightToLeft(char c)
        {
            return char.IsLetter(c) && IsArabic(c);
        }

        // Digits (Arabic-Indic ones too) and letters of left-to-right scripts.
        private static bool IsLeftToRight(char c)
        {
            return char.IsDigit(c) || (char.IsLetter(c) && !IsArabic(c));
        }
    }
}
