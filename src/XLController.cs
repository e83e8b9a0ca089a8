/*
 * Keeps one persistent controller alive across scene loads; on each Awake it refreshes the main
 * map, then uses the login flags on XLManager to choose a data step. An anonymous login copies
 * offline data, checks server data or checks the sync option, depending on PlayerPrefs. A Facebook
 * login starts FBManager's login.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class XLController : MonoBehaviour
{
    public static XLController ins;

    private void Awake() {
        Debug.Log("XLController Awake");
        
        if(ins == null){
            DontDestroyOnLoad(gameObject);
            ins = this;
        }else if (ins != this){
            Destroy(gameObject);
        }

        // Init runs on every Awake, even in a duplicate whose Destroy is still pending.
        Init();
    }

    public void Init(){
        Debug.Log("XLController Init");
        UpdateTheMainMap();
        // With no connection Init returns here, after the map refresh, and leaves the login flags
        // as they were.
        if(!XLManager.ins.CheckConnection()){
            Debug.Log("There is no internet");
            return;
        }

        if(XLManager.ins.loginAsAnonymous){
            XLManager.ins.loginAsAnonymous = false;
            Debug.Log("loginAsAnonymous");

            if(!PlayerPrefs.HasKey("IsLinkedToFacebook")){ // if Anonymous mode
                if(PlayerPrefs.GetInt("WasOffline") == 1){ // if there was offline data
                    XLManager.ins.CopyDataFunction(); // call to copy
                    PlayerPrefs.SetInt("WasOffline", 0);
                }else{
                    Debug.Log("Check server data");
                    // Passes the map number minus one, so map 3 is checked as 2.
                    XLCheckData.ins.CheckServerDatabase(MapController.ins._mapNumber-1);
                }
            }else{
                Debug.Log("CheckSyncDataOption Called Init...................");
                XLManager.ins.CheckSyncDataOption();
            }
            
            
            
        }else if(XLManager.ins.loginAsFacebook){
            XLManager.ins.loginAsFacebook = false;
            Debug.Log("loginAsFacebook");
            FBManager.ins.Login();
        }        
    }

    public void UpdateTheMainMap(){
        // Only the "_MainMap" scene gets its map controllers refreshed.
        if(SceneManager.GetActiveScene().name != "_MainMap"){
            return;
        }
        Debug.Log("UpdateTheMainMap");
        
        MapController.ins.AwakeFunction();
        UIMapController.ins.AwakeFunction();
        
        CameraPosition.ins.AwakeFunctionNewCode();
    }

}
