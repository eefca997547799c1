/*
 * Serializable wrapper around the list of a book's scenes.
 */
using System;
using System.Collections.Generic;

namespace Priralio.VBook{
    [Serializable]
    public class VBookList
    {
        public List<VBookScene> vbookScenes = new List<VBookScene>();
    }
}
