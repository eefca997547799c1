/*
 * Asset holding the loaded book model as an observable that components listen to.
 */
using Priralio.Utility;
using UnityEngine;

namespace Priralio.VBook
{
    [CreateAssetMenu(fileName = "VBookModel", menuName = "VBook/Model")]
    public class VBookModelSO :ScriptableObject
    {
        public Observable<VBookModel> model;
    }
}
