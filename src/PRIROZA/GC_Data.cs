/*
 * Holds the game's persistent settings and progress as one string-to-int dictionary. It is saved
 * locally as a "key:value" string in PlayerPrefs and remotely as the private "gameData" field on
 * GAPI. The static accessors reach the single instance through GAPI_Center.data, so until
 * GAPI_Center reports it is initialised, writes do nothing and reads return 0. The constructor
 * loads the local copy. onlineInitialisation then replaces it with the server copy, while
 * firstUpload pushes the local copy up when the player has no server data. Some writes save at
 * once through saveGameData; others only change memory until the next save.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PRIROZA;
using DW_Util;
using System.Linq;
using System.Text;
using SHH_GAPI;

namespace PRIROZA
{
    public class GC_Data : GAPI_Service
    {
        public enum soundSetting {sfx,music};
        // Success handlers
        GAPI.GAPICompleteHandler setHasDataSuccessHandler;
        GAPI.GAPIDataCompleteHandler getHasDataSuccessHandler;
        GAPI.GAPICompleteHandler setGameDataSuccessHandler;
        GAPI.GAPIDataCompleteHandler getGameDataSuccessHandler;
        GAPI.GAPICompleteHandler errorHandler;
        GAPI.GAPICompleteHandler getHasDataErrorHandler;

        /* Locally stored data*/
        public String previousScene ;
        /// <summary>
        /// Set by getHasDataSuccessHandler from the server's hasGAPIData flag; UI code learns the
        /// result from the GAPI_DATA_FOUND or GAPI_DATA_NOT_FOUND broadcast.
        /// </summary>
        public bool foundGAPIData;
        /// <summary>
        /// Maps every stored key to an integer: flags are kept as 1 or 0, and fractional scores are
        /// scaled by 10.
        /// </summary>
        private Dictionary<string, int> dataDictionary;


        /// <summary>
        /// Kept only in memory; ReceivedMedalForLevel sets it on every call, even when the medal is
        /// not a new best.
        /// </summary>
        public static int lastMedalObtained;


        /* ACCESOR METHODS FOR DATA*/

        public GC_Data(){
            serviceName = "GC_Data";
            GAPI_Center.DebugLog("create GC_Data object");
            dataDictionary = new Dictionary<String, int>();
            offlineInitialisation();
            createHandlers();
        }
        
        public static bool showFPS = false;
	
        // Used when the GAPI Platform is initializing for the first time
        public override void offlineInitialisation() {
            status= GAPI_status.offline;
            GAPI_Center.DebugLog("GC_Data.offlineInitialisation");
            if (PlayerPrefs.GetString("dataDictionary") != null) {
                GAPI_Center.DebugLog("Dictionary " + PlayerPrefs.GetString("dataDictionary"));
                // Rebuilds the dictionary from the string written by saveGameData, for example
                // "music_setting:1,FallToDeath:3".
                dataDictionary = dictionaryFromString(PlayerPrefs.GetString("dataDictionary"));
            }else{
                dataDictionary = new Dictionary<String, int>();
            }
        }


        //Used when the GAPI Platform is initializing for the first time
        public override void onlineInitialisation() {
            // The reply decides the state: success sets connected, while failure broadcasts
            // GAPI_DATA_NOT_FOUND and leaves status at connecting.
            getGameDataFromGAPI();
            status = GAPI_status.connecting;
        }

        //Used when the Player has no data uploaded yet.
        public override void firstUpload() {
            status = GAPI_status.firstUpload;
            // status is set before saving so that setGameDataSuccessHandler can recognise the
            // first upload and move it to connected.
            saveGameData();
        }


        public void createHandlers(){
            this.getHasDataSuccessHandler = delegate(Dictionary<string, object> data ) 
            {
                GAPI_Center.DebugLog("GC_Data.getHasDataSuccessHandler");
                // saveGameData writes the flag as the string "1", so it is parsed before the
                // comparison; any other value, or a missing key, counts as no data.
                if (data.ContainsKey("hasGAPIData") && int.Parse((string)data["hasGAPIData"]) == 1)
                {
                    GAPI_Center.DebugLog("foundGAPIData = true"); 
                    foundGAPIData = true;
                    Messenger.Broadcast(UIMessages.GAPI_DATA_FOUND);
                }
                else
                {
                    GAPI_Center.DebugLog("foundGAPIData = false"); 
                    foundGAPIData = false;
                    Messenger.Broadcast(UIMessages.GAPI_DATA_NOT_FOUND);
                }
            };

            this.setHasDataSuccessHandler = delegate() 
            {
                GAPI_Center.DebugLog("GC_Data.setHasDataSuccessHandler");
            };

            this.getGameDataSuccessHandler = delegate(Dictionary<string, object> data) 
            {
                GAPI_Center.DebugLog("GC_Data.getGameDataSuccessHandler");
                if (dataDictionary.Count() >0 ){
                    dataDictionary.Clear();
                }
                // The old dictionary is discarded and rebuilt from the reply, so local keys absent
                // on the server drop out of memory. PlayerPrefs keeps them until the next
                // saveGameData.
                dataDictionary = new Dictionary<string, int>();
                foreach(String key in data.Keys)
                {
                    String s_value = (String)data[key];
                    int value = 0;
                    GAPI_Center.DebugLog("Data[" + key + "] = " + s_value);
                    // A value that fails to parse is still stored, as 0 (for example "abc" becomes
                    // 0), and any hasGAPIData entry in the reply is kept as an ordinary key.
                    bool success = int.TryParse(s_value, out value);
                    if (!success) 
                    {
                        GAPI_Center.DebugLog("Could not parse " + s_value);
                    }
                    dataDictionary[key] = value;
                }
                status = GAPI_status.connected;
                GAPI_Center.DebugLog(DataToString());
            };

            this.setGameDataSuccessHandler = delegate() 
            {
                GAPI_Center.DebugLog("GC_Data.setGameDataSuccessHandler");
                // Later saves leave status alone; only the save made from firstUpload moves it to
                // connected.
                if (status == GAPI_status.firstUpload)
                    status = GAPI_status.connected;
            };

            this.errorHandler = delegate() {
                GAPI_Center.DebugLog("GC_Data.errorHandler");
            };

            this.getHasDataErrorHandler = delegate() {
                GAPI_Center.DebugLog("GC_Data.getHasDataErrorHandler");
                // Also serves as the error callback of getGameDataFromGAPI, so a failed fetch
                // reaches the UI as no data found.
                Messenger.Broadcast(UIMessages.GAPI_DATA_NOT_FOUND);
            };
        }
		
        public void hasGAPIData(){
            // Reads the same private "gameData" field that saveGameData writes; only its
            // hasGAPIData entry is checked.
            GAPI.EvreNex.dataModule.GetData(getHasDataSuccessHandler,getHasDataErrorHandler, "private", "gameData");
        }

        private void setHasData(string s_data){
            GAPI_Center.DebugLog("GC_Data.SetHasData : " + s_data);
            Dictionary<string, object> toUpload = new Dictionary<string, object>{
                    {"hasGAPIData", s_data}
            } ;
            GAPI.EvreNex.dataModule.SetData(setHasDataSuccessHandler, errorHandler, "private", "gameData", toUpload);
        }
        


	
        public static bool GetAccessibilitySetting() {
            // A missing key reads as 0, so accessibility is off by default.
            return GC_Data.valueForKey( "accessibilityMode") == 1;
        }
		
        public static void SetAccessibilitySetting( bool onOrOff) {
            GC_Data.setValueForKey("accessibilityMode", onOrOff ? 1 : 0);

            if( onOrOff)
                Messenger.Broadcast( UIMessages.ACCESSIBILITY_ON, MessengerMode.DONT_REQUIRE_LISTENER);
            else
                Messenger.Broadcast( UIMessages.ACCESSIBILITY_OFF, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        public static int valueForKey(string key){
            return valueForKey(key, 0);
        }

        /// <summary>
        /// While GAPI_Center is not initialised, the result is 0 whatever defaultValue is. For
        /// example, GetCurrentLevelProgress then returns 0, not 1.
        /// </summary>
        public static int valueForKey(string key, int defaultValue){
            if (!GAPI_Center.GAPI_CenterInitialised()){
                return 0;
            }
            else if (GAPI_Center.data.dataDictionary.ContainsKey(key)){
                return GAPI_Center.data.dataDictionary[key];
            }else{
                return defaultValue;
            }
        }

        /// <summary>
        /// Saves after every write: the whole dictionary is uploaded when a user is signed in, and
        /// PlayerPrefs is always rewritten.
        /// </summary>
        public static void setValueForKey(string key, int value){
            if (!GAPI_Center.GAPI_CenterInitialised()){
                return ;
            }else{
                GAPI_Center.data.dataDictionary[key] = value;
                GAPI_Center.data.saveGameData();
            }
        }

        /// <summary>
        /// With bSaveToGapi false, only memory changes; the value reaches PlayerPrefs and GAPI only
        /// with the next saveGameData call.
        /// </summary>
        public static void setValueForKey(string key, int value,bool bSaveToGapi){
            if (!GAPI_Center.GAPI_CenterInitialised()){
                return ;
            }else{
                GAPI_Center.data.dataDictionary[key] = value;
                if (bSaveToGapi){
                    GAPI_Center.data.saveGameData();
                }
            }
        }
        public static int GetHasShowGameCompleteGameScreen() {
            return GC_Data.valueForKey("hasShownCompleteGameScreen",0);
        }

        public static void SetHasShowGameCompleteGameScreen() {
            GC_Data.setValueForKey("hasShownCompleteGameScreen",1);
        }

        public static int GetBestMedalForLevel(string levelName) {
            return GC_Data.valueForKey("bestMedalFor_" + levelName);
        }
	
        public static void ReceivedMedalForLevel(string levelName, int medal) {
            // Only a higher medal is saved; with a best of 2, a medal of 1 leaves the stored 2.
            if (medal > GC_Data.GetBestMedalForLevel( levelName))
            {
                GC_Data.setValueForKey( "bestMedalFor_" + levelName, medal);
                
            }
            GC_Data.lastMedalObtained = medal;
        }
        
        public static void SetBestScoreForLevel(string levelName, float stars) {
            // Stored in tenths, with the cast truncating: 2.5 stars becomes 25, and 2.57 also
            // becomes 25.
            GC_Data.setValueForKey("bestScoreFor_" + levelName, (int)(stars*10));
        }
        
        public static float GetBestScoreForLevel(string levelName) {
            // Divides by 10 as a float, so a stored 25 reads back as 2.5.
            return (float)GC_Data.valueForKey("bestScoreFor_" + levelName)/10;
        }
        
        public static void IncreasePlayCountForLevel(string levelName) {
            // The first call for a new level stores 1, because a missing key reads as 0.
            GC_Data.setValueForKey("PlayCountFor_" + levelName, GC_Data.GetPlayCountForLevel(levelName)+1);
        }
        
        public static int GetPlayCountForLevel(string levelName) {
            return GC_Data.valueForKey("PlayCountFor_" + levelName);
        }

        public static int GetCurrentLevelProgress() {
            // Level progress defaults to 1 when the key is missing.
            return GC_Data.valueForKey("currentLevelProgress",1);
        }
        
        public static void SetCurrentLevelProgress(int progress) {
            // Like the fall, play-time, orb and stun counters below, this write stays in memory
            // until the next saveGameData.
            setValueForKey("currentLevelProgress", progress,false);
        }

        public static int GetFallToDeathCound()
        {
            return GC_Data.valueForKey("FallToDeath",0);
        }
        
        public static void IncreaseFallToDeathCount()
        {
            GC_Data.setValueForKey("FallToDeath", GetFallToDeathCound() + 1,false);
        }

        public static int GetTotalPlayTime()
        {
            return GC_Data.valueForKey("TotalPLayTime",0);
        }
        
        public static void IncreaseTotalPlayTime(int playSessionLength )
        {
            GC_Data.setValueForKey("TotalPLayTime", GetTotalPlayTime() + playSessionLength,false);
        }

        public static int GetArtronForLevel(int levelIndex)
        {
            return GC_Data.valueForKey("orbsForLevel_" + levelIndex,0);
        }

        public static void SetArtronForLevel(int orbs, int levelIndex  )
        {
            // The total grows by every run's orbs, while the per-level value keeps only the best.
            // With 5 stored and 3 orbs, the total gains 3 and the level value stays 5.
            GC_Data.IncreaseTotalArtronCollected(orbs);
            if (orbs > GC_Data.GetArtronForLevel(levelIndex)){
                GC_Data.setValueForKey ("orbsForLevel_" + levelIndex, orbs,false);
            }
        }

        public static int TotalArtronCollected()
        {
            return GC_Data.valueForKey("TotalArtronCollected",0);
        }
        
        public static void IncreaseTotalArtronCollected(int artronValue )
        {
            GC_Data.setValueForKey("TotalArtronCollected", GC_Data.TotalArtronCollected() + artronValue,false);
        }

        public static int GetTotalEnemiesStunned()
        {
             return GC_Data.valueForKey("enemiesStunned",0);
        }

        public static void IncrementEnemiesStunned(int stunned  )
        {
            GC_Data.setValueForKey ("enemiesStunned", GC_Data.GetTotalEnemiesStunned() + stunned,false);
        }

        public static void SetSoundSetting(soundSetting setting , bool onOrOff, bool b_saveToGAPI){
            // b_saveToGAPI chooses whether the change is saved now or kept only in memory.
            if (setting == soundSetting.music){
                GC_Data.setValueForKey("music_setting", onOrOff ? 1 : 0, b_saveToGAPI);
            }else if (setting == soundSetting.sfx){
                GC_Data.setValueForKey("sfx_setting", onOrOff ? 1 : 0, b_saveToGAPI);
            }
            GAPI_Center.DebugLog("Set sound parameter");
        }

        public static bool GetSoundSetting( soundSetting setting ){
            if (setting == soundSetting.music){
                // Both sound settings default to on (1) when no value is stored.
                return GC_Data.valueForKey("music_setting",1) == 1;
            }else if (setting == soundSetting.sfx){
                return GC_Data.valueForKey("sfx_setting",1) == 1;
            }else{
                // Reached only for an enum value other than sfx and music, such as a cast integer.
                return false;
            }
        }

        public  static bool HasAnimatedAchievementWithID(string achievementId) {
            return GC_Data.valueForKey("HasAnimatedAchievementWithID_" + achievementId) == 1;
        }
	
        public static void SetHasAnimatedAchievementWithID(string achievementId, int value) {
            GC_Data.setValueForKey("HasAnimatedAchievementWithID_" + achievementId, value );
        }

        public static void SetShareStatistics(bool value){
            GC_Data.setValueForKey("shareStatistics", value?1:0);
        }

        public static bool GetShareStatistics(){
            // Sharing statistics defaults to on when no value is stored.
            return GC_Data.valueForKey("shareStatistics", 1) == 1;
        }

        public static void ResetAllGameData()
        {
            // The keys are copied first because setValueForKey writes into the dictionary while
            // the loop runs.
            List<string> dataDictionaryCopy = new List<string>(GAPI_Center.data.dataDictionary.Keys);
            foreach (string key in dataDictionaryCopy) {
                // Keys containing "option_", keys ending in "_setting", and the keys
                // accessibilityMode and shareStatistics keep their values. For example,
                // "music_setting" survives while "bestMedalFor_" keys become 0.
                if (!key.Contains("option_") && !key.EndsWith("_setting") && key != "accessibilityMode" && key != "shareStatistics"){ // Do not reset the user's system settings
                    // Each call also saves, so resetting n keys triggers n saves before the final
                    // one below.
                    GC_Data.setValueForKey(key, 0);
                }
            }
            GAPI_Center.data.saveGameData();
        }
	
        // Save the data on GAPI
        public void saveGameData(){
            GAPI_Center.DebugLog("GC_Data.saveGameDataToGAPI");
            // The upload happens only for a signed-in user; the PlayerPrefs save below runs in
            // both cases.
            if (GAPI_Center.GAPI_isUserSignedIn()){
                Dictionary<string, object> privateGameData = new Dictionary<string, object>();
                foreach (String key in dataDictionary.Keys) {
                    GAPI_Center.DebugLog("Saving : privateGameData[" + key + "] = " + dataDictionary[key].ToString());
                    // Values are sent as strings, which is why the handlers parse them back with
                    // int.Parse and TryParse.
                    privateGameData[key] = dataDictionary[key].ToString();
                }
                // Marks the server copy as present; hasGAPIData reads this flag to decide whether
                // the player already has data.
                privateGameData["hasGAPIData"] = "1";
                GAPI.EvreNex.dataModule.SetData(setGameDataSuccessHandler, errorHandler, "private", "gameData", privateGameData);
            }
            PlayerPrefs.SetString("dataDictionary",dictionaryToString(dataDictionary));
            GAPI_Center.DebugLog("SAVED : " + DataToString());
        }

        //Get the data from GAPI
        public void getGameDataFromGAPI(){
            GAPI_Center.DebugLog("GC_Data.getGameDataFromGAPI");
            GAPI.EvreNex.dataModule.GetData(getGameDataSuccessHandler, getHasDataErrorHandler, "private","gameData");
        }
	
	
        // Convert the complete list of local data into a String
        // Useful for debugging
        public string DataToString()
        {
            return dictionaryToString(dataDictionary);
        }

        // Converts a Dictionnary into a String ( For data managment )
        private string dictionaryToString(Dictionary<string, int> d)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (KeyValuePair<string, int> pair in d) 
            {
                // Writes "key:value" pairs separated by commas; for example, {a:1, b:2} gives
                // "a:1,b:2," and the trailing comma is trimmed below.
                sb.Append(pair.Key).Append(":").Append(pair.Value).Append(',');
            }
            String s = sb.ToString();
            s = s.TrimEnd(new char[]{','});
            GAPI_Center.DebugLog("Result : " + s);
            return s;
        }

        // Convert a String into a Dictionark ( For data management)
        private Dictionary<string, int> dictionaryFromString(string s)
        {
            Dictionary<string, int> d = new Dictionary<string, int>();
            // Splitting on both separators yields keys and values in turn, so the loop steps by 2;
            // keys must not contain ':' or ','.
            string[] parts = s.Split(new Char[] {':', ','}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i+= 2) 
            {
                string key = parts[i];
                string value = parts[i + 1];
                int iValue = int.Parse(value);
                if (d.ContainsKey(key))
                {
                    // A repeated key is summed, so "a:1,a:3" gives a = 4.
                    d[key] += iValue;
                }
                else
                {
                    d.Add(key, iValue);
                }
            }
            return d;
        }
    }
}
