// The start: plays the level from typed commands, one a line, and prints its state after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

var level = new Level();
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var numbers = words.Skip(1).Select(w => float.TryParse(w, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
    // Command word plus count of numbers, as "wait 1"; any argument that is not a number empties
    // it, which prints the help.
    var form = words.Length == 0 || numbers.Any(float.IsNaN) ? "" : words[0] + " " + numbers.Length;
    if (form is "1 2" or "2 2" or "3 2")
    {
        // "1" becomes KeyCode.Alpha1.
        level.Press(Enum.Parse<KeyCode>("Alpha" + words[0]), numbers[0], numbers[1]);
    }
    else if (form == "player 2")
    {
        level.MovePlayer(numbers[0], numbers[1]);
    }
    else if (form == "wait 1")
    {
        // Prints once per second waited: wait 2.5 runs Wait(1), Wait(1), Wait(0.5).
        for (var left = numbers[0]; left > 0; left--)
        {
            level.Wait(Math.Min(1, left));
            Console.WriteLine(level.Status());
        }
        // Skips the final print, already done in the loop.
        continue;
    }
    else
    {
        Console.WriteLine("commands: 1 X Z, 2 X Z, 3 X Z (the key, with the mouse over floor point X, Z), player X Z, wait S");
        continue;
    }
    Console.WriteLine(level.Status());
}
