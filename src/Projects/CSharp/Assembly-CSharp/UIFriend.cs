/*
 * Pooled list entry for one Facebook friend with a name, a picture and a selection toggle. Setting
 * the origin shows the name and, when possible, downloads the profile picture into the icon.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

public class UIFriend :
UIObject<Friend>
{
    [SerializeField]
    public Image iconImage;

    [SerializeField]
    public TMP_Text nameTextElement;

    [SerializeField]
    public Toggle _toggle;

    public bool Active
    {
        get
        {
            return _toggle.isOn;
        }
        set
        {
            _toggle.isOn = value;
        }
    }

    protected override void OnOriginSet()
    {
        nameTextElement.text = Origin.UserInfo.Name;
        // Coroutines need an active object, and silhouette placeholders are not downloaded.
        if (gameObject.activeInHierarchy && !Origin.UserInfo.PictureIsSilhouette)
        {
            StartCoroutine(GetUserImage());
        }
    }

    public void OnButtonClick()
    {
    }
   
    public void Check(bool op)
    {
        Active = op;
    }
    
    IEnumerator GetUserImage()
    {
        UnityWebRequest req = UnityWebRequest.Get(Origin.UserInfo.PictureUrl);
        yield return req.Send();
        // isError covers network failures; HTTP errors arrive with a response code instead.
        if (req.isError)
        {
            // Some error has been happened.
            Debug.LogFormat("Error: {0}", req.error);
        }
        else
        {
            // Only 404 and 403 stop here; other HTTP codes still try to load the body as an image.
            if (req.responseCode == 404 || req.responseCode == 403)
            {
                Debug.LogFormat("Error: {0}", req.responseCode);
                yield break;
            }

            // LoadImage resizes the texture to the downloaded image, so the 128x128 size and
            // format here are only initial values.
            Texture2D tex = new Texture2D(128, 128, TextureFormat.DXT1, false);
            tex.LoadImage(req.downloadHandler.data);
            // The sprite covers the whole texture with its pivot at the bottom-left corner.
            iconImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
        }
    }
}
