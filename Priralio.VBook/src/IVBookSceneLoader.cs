/*
 * Declares a call that returns an integer scene for a book's ID.
 */
namespace Priralio.VBook
{
    public interface IVBookSceneLoader
    {
        int LoadScene(string vbookID);
    }
}
