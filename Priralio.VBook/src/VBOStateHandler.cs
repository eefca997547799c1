/*
 * Passes a chosen file path on to the vbo initializer, which gives callers one component method to
 * load a book through.
 */
using UnityEngine;

namespace Priralio.VBook
{
    public class VBOStateHandler: MonoBehaviour
    {
        [SerializeField] private VboInitializer vboInitializer;

        public void InitializeVBO(string filePath)
        {
            vboInitializer.InitializeVbo(filePath);
        }
    }
}
