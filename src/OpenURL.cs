/*
 * Opens a given URL through Application.OpenURL, skipping empty strings.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    public void openURL(string URL)
    {
        if (URL != string.Empty)
        {
            Application.OpenURL(URL);
        }
    }
}
