using Xunit;
public class SmokeTests { [Fact] public void Starts() { Assert.Equal(0, Program.Main(new string[0])); } }
