// The start: plays the Unity player's part for the game's scripts, one command a line.
public static class Program
{
	public static void Main(string[] args)
	{
		Game.Start(args.Length > 0 ? args[0] : "playerprefs.txt");
		string line;
		while ((line = System.Console.ReadLine()) != null) Game.Run(line);
	}
}
