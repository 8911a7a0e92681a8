/*
 * Outcome of deleting a save file: success flag, file number and error text.
 */
namespace Gardador.SBW
{
    public class GameDeleteResult
    {
        public bool Success { get; set; }

        public int FileNo { get; set; }

        public string ErrorMessage { get; set; }
    }
}
