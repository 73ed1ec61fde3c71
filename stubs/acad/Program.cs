namespace AcadHost { static class Program { static int Main(string[] a) { return 0; } } }
