// The example's start: builds the game, then runs one player command per line of standard input.
using System;
using System.Text;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            Game.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Game.Command(line))
                {
                    break;
                }
            }
        }
    }
}
