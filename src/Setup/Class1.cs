/*
 * Holds one static message string that tests read after each setup run.
 */
namespace Setup
{
    public class Class1
    {
        public static string message = string.Empty;
    }
}
