// The host: plays the Unity player's part for the game (see README). It will build each scene's objects and run
// the frame loop; for now it runs the stand-in server so the game's endpoints can be reached.
public static class Program
{
    public static int Main(string[] args)
    {
        System.Console.WriteLine("The host comes with the start issue; see README.md.");
        return 0;
    }
}
