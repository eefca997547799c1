/*
 * Declares a call that stores a scene index under a book's ID.
 */
namespace Priralio.VBook
{
    public interface IVBookSceneSaver
    {
        void SaveScene(string vbookID, int sceneIndex);
    }
}
