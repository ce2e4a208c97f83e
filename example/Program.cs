// The start: does the engine's part for the first scene (filled in by the start issue).
public static class Program
{
	public static void Main()
	{
	}
}
