/*
 * Remembers whether the player has connected to Google Play and reconnects automatically on later
 * launches. Start subscribes to the static connection-result event before calling Connect, so the
 * result of that attempt reaches the handler, and the attempt is made only when the "googleplay"
 * PlayerPrefs key exists. A successful result writes that key and Logout deletes it, so the key
 * alone decides whether the next Start connects.
 */
using UnityEngine;
using SA.Common.Pattern;

public class PlaystoreController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The event is static, so this handler also receives the results of connections started by
        // other code.
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

        // Only the presence of the key is checked, not its value; on a first launch no key exists
        // and nothing connects here.
        if (PlayerPrefs.HasKey("googleplay"))
        {
            Singleton<GooglePlayConnection>.Instance.Connect();
        }
    }

    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            Debug.Log("connected");
            PlayerPrefs.SetInt("googleplay", 1);
            PlayerPrefs.Save();
        }
        else
        {
            // A failure leaves the flag as it was, so a player who connected before is tried again
            // on the next launch.
            Debug.Log("Connection failed with code: " + result.code.ToString());

            switch (result.code)
            {
                case GP_ConnectionResultCode.RESULT_APP_MISCONFIGURED:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_CANCELED:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_DEVELOPER_ERROR:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_ERROR_INSTALLING_APK:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_ERROR_PERMISSION:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_INTERNAL_ERROR:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_INVALID_ACCOUNT:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_LICENSE_CHECK:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_NETWORK_ERROR_OPERATION_FAILED:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_NEED_REMOTE_UPGRADE:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_NO_PLAY_SERVICES_INSTALLED:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_PLAY_SERVICES_VERSION_OUTDATED:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_RESOLUTION_FAILED_CANCELLED:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_RESOLUTION_FAILED_CONCURRENT:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_RESOLUTION_FAILED_INVALID_ACCOUNT:
                    {
                        break;
                    }
                case GP_ConnectionResultCode.RESULT_SERVICE_INVALID:
                    {
                        break;
                    }

            }
        }
    }

    /// <summary>
    /// Clears only the stored flag and saves at once; it makes no call on the connection itself, so
    /// its effect is that the next Start skips the automatic Connect.
    /// </summary>
    public void Logout()
    {
        PlayerPrefs.DeleteKey("googleplay");
        PlayerPrefs.Save();
    }
}
