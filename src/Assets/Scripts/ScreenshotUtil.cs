/*
 * Renders a camera into an offscreen texture at the requested size and reads it into a Texture2D.
 * The image is PNG-encoded and posted as base64 to Imgur, and the page link parsed from the XML
 * reply is logged. UploadValues blocks until the reply arrives. Start and Update are empty.
 */
using System;
using System.Net;
using System.Collections.Specialized;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class ScreenshotUtil : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}

    // Update is called once per frame
    void Update () {
	}

    public static void TakeScreenshot(Camera camera, int resWidth, int resHeight)
    {
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        camera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        camera.Render();
        // ReadPixels reads from the active render texture. Afterwards the target and the active
        // texture are cleared so the camera draws to the screen again.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();
        uploadToImgur(bytes);
    }

    private static void uploadToImgur(byte[] bytes)
    {
        using (WebClient client = new WebClient())
        {
            NameValueCollection values = new NameValueCollection
            {
                {"key", ""},
                {"image", Convert.ToBase64String(bytes)}
            };
            byte[] response = client.UploadValues("http://imgur.com/api/upload.xml", values);
            Debug.Log(getImgurLink(XDocument.Load(new MemoryStream(response)).ToString()));
        }
    }

    private static string getImgurLink(string xml)
    {
        // Group 1 captures the imgur_page element's text. If nothing matches, an empty string is
        // returned.
        string pattern = ".*<imgur_page>(.*)<\\/imgur_page>.*";

        MatchCollection matches = Regex.Matches(xml, pattern);

        if (matches.Count > 0)
        {
            return matches[0].Groups[1].Value;
        }
        else
        {
            return String.Empty;
        }
    }
}
