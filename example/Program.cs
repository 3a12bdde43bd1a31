using System;

// Reads the player's commands, one a line, from standard input and prints what the player sees
// after each one; the end of the input quits the game.
public static class Program
{
    public static void Main()
    {
        Console.WriteLine("Commands: N (run N frames of 0.02 s) | Type.Method arguments (e.g. GameManager.EnterGame, InputManager.SetAxis Acceleration 1)");
        Console.WriteLine("          JointBreak force | AICollision | WaterEnter | WaterExit | AppPause | AppResume");
        Host Host = Host.Load();
        Host.Frames(1);
        Console.WriteLine(Host.Status());

        string Line;
        while ((Line = Console.ReadLine()) != null)
        {
            Line = Line.Trim();
            if (Line.Length == 0)
            {
                continue;
            }
            try
            {
                Host.Run(Line);
            }
            catch (Exception Error)
            {
                Console.WriteLine("Can't do \"" + Line + "\": " + Error.Message);
            }
            Console.WriteLine(Host.Status());
        }
        Host.Quit();
    }
}
