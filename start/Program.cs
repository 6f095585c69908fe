// The host's part: builds a scene and runs commands against it.
public static class Program { public static int Main(string[] args) { return 0; } }
