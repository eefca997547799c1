/*
 * Serializable top-level record for a book: its ID, title, highest scene number and scene data.
 */
using System;

namespace Priralio.VBook{
    [Serializable]
    public class VBookModel
    {
        public string vbookID = string.Empty;
        public string vbookTitle = string.Empty;
        public int maxSceneNumber;
        public VBookList data;
    }
}
