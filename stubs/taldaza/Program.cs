// Stand-in for the main program taldaza.exe that the launcher starts: it only says that it was started.
class Program
{
    static void Main()
    {
        System.Console.WriteLine("taldaza.exe started");
    }
}
