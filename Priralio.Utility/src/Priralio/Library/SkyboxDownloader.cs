/*
 * At Start, downloads a texture from the URL in a StringSO and makes it the skybox material's main
 * texture. When the URL is not absolute or the download yields null, skyboxDefault is used
 * instead.
 */
using System.Threading.Tasks;
using UnityEngine;
using Priralio.Utility;

namespace Priralio.Library
{
    public class SkyboxDownloader : WebRequestHandler
    {
        [SerializeField] private StringSO skyboxUri;
        [SerializeField] private Material skyboxMaterial;
        [SerializeField] private Texture2D skyboxDefault;

        async void Start()
        {
            await SetSkybox();
        }

        private async Task<Texture2D> DownloadSkybox()
        {
            Texture2D downloadedSkybox = null;

            if (UriValidator.IsUrlValid(skyboxUri.value))
            {
                downloadedSkybox = await CallTextureWebRequest(skyboxUri.value);

                // CallTextureWebRequest returns null for failed and cancelled requests, so both
                // fall through to the default texture.
                if (downloadedSkybox != null)
                {
                    return downloadedSkybox;
                }
            }

            return skyboxDefault;
        }

        private async Task SetSkybox()
        {
            skyboxMaterial.mainTexture = await DownloadSkybox();
        }
    }
}
