using System;
using System.Collections;
using MIVEFEN.LitJson;
using UnityEngine;
using UnityEngine.Networking;
using MIVEFEN.ProjectPluginParameters;

public class XmasKillswitchFetcher : MonoBehaviour
{
    private const string PrefsKey = "XmasKillswitch"; // prefkey
    private const string ParamsKey = "xmas_enabled"; // key from remote config parameters, for a backup

    private const string ParamsUrlKey = "xmas_enabled_url";

    public class XmasKillswitchConfig
    {
        public bool xmas_enabled;
    }

    /// <summary>
    /// Never assigned here, so the final fallback is false.
    /// </summary>
    private bool   xmasEnabledIfEverythingFails;
    public  bool   xmasEnabled;
    private string url;
    private bool   isWorking;

    public float timeout = 3f;

    /// <summary>
    /// False only while the download coroutine is running.
    /// </summary>
    public bool IsReady => !isWorking;

    public bool CanDownload()
    {
        return true;
    }

    public void DownloadKillswitch()
    {
        StartCoroutine( DownloadKillswitchCoro() );
    }

    /// <summary>
    /// Order of sources: the downloaded value, then the last saved value, then the remote
    /// parameter, then the default.
    /// </summary>
    private IEnumerator DownloadKillswitchCoro()
    {
        isWorking = true;

        string url = ParameterManager.Instance.Has( ParamsUrlKey ) ? ParameterManager.Instance.Get( ParamsUrlKey ) : null;

        if (string.IsNullOrEmpty(url))
        {
            // No url? too bad
            KillswitchDownloadFailed( "No url" );
            isWorking = false;
            yield break;
        }

        using (WWW req = new WWW( url ))
        {
            float timeTaken = 0;

            // wait for URL to be done
            while (!req.isDone && timeTaken < timeout)
            {
                // Timeout is summed from frame deltas, so it follows Time.timeScale and the frame
                // rate.
                timeTaken += Time.deltaTime;
                yield return null;
            }

            if (timeTaken > timeout && !req.isDone)
            {
                // Timed out t_t
                KillswitchDownloadFailed( "Timed out" );
            }
            else
            {
                if (!string.IsNullOrEmpty( req.error )) // not able to get file url
                {
                    // Something wrong happened
                    KillswitchDownloadFailed( req.error );
                }
                else
                {
                    try
                    {
                        // Expects a JSON object with xmas_enabled; if the field is missing it
                        // stays false.
                        XmasKillswitchConfig config = JsonMapper.ToObject<XmasKillswitchConfig>( req.text );

                        KillswitchDownloadSucceeded( config );
                    }
                    catch (Exception e)
                    {
                        KillswitchDownloadFailed( "Cant parse: " + e.Message + "\n(" + req.text + ")" );
                    }
                }
            }
        }

        isWorking = false;
    }

    private void KillswitchDownloadFailed( string reason )
    {
        // we failed to get the download, use a PlayerPref saved value if we've loaded one last time (which would be the last time we successfully had a file)
        bool? savedValue = GetSavedValue();

        if (savedValue.HasValue)
        {
            xmasEnabled = savedValue.Value;
        }
        else // if we couldn't get a playerpref value, try the remote config too 
        {
            bool? projValue = GetProjectNumbersValue();

            if (projValue.HasValue)
            {
                xmasEnabled = projValue.Value;
            }
            else // no values, use whatever the default is
            {
                xmasEnabled = xmasEnabledIfEverythingFails;
            }
        }
    }

    private void KillswitchDownloadSucceeded( XmasKillswitchConfig killswitch )
    {
        xmasEnabled = killswitch.xmas_enabled;

        // Only successful downloads are saved, so the saved value is always the last good file.
        SaveCurrentValue();
    }

    private void SaveCurrentValue()
    {
        SaveValue( xmasEnabled );
    }

    private bool? GetSavedValue()
    {
        // -1 means never saved. 1 reads as true and any other value as false.
        int val = PlayerPrefs.GetInt(PrefsKey, -1);

        if (val == -1)
        {
            return null;
        }

        return val == 1;
    }

    private void SaveValue( bool? val )
    {
        int intVal = !val.HasValue ? -1 : val.Value ? 1 : 0;
        PlayerPrefs.SetInt( PrefsKey, intVal );
    }

    private bool? GetProjectNumbersValue()
    {
        if (ParameterManager.Instance.Has( ParamsKey ))
        {
            return ParameterManager.Instance.GetBool( ParamsKey );
        }

        return null;
    }

    private string GetTag()
    {
        return $"[{nameof(XmasKillswitchFetcher)}] ";
    }
}
