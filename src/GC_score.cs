/*
 * Keeps a score dictionary for a GAPI service and moves it between the server's private "scores"
 * field and local PlayerPrefs. The constructor starts offline with an empty dictionary and
 * handlers. firstUpload pushes the local dictionary to the server. onlineInitialisation, which
 * acts only for a signed-in user, rebuilds the handlers and requests the server copy. The two
 * success handlers are the only places that set status to connected, so status stays at connecting
 * or firstUpload until a server reply arrives.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using PRIROZA;
using UnityEngine;

/// Handles Score management between online and offline.
public class GC_score : PRIROZA.GAPI_Service {
	
    // Success handlers
    GAPI.GAPICompleteHandler setScoreSuccessHandler;
    /// <summary>
    /// Receives the server's "scores" data; the handler built in createHandlers replaces the local
    /// dictionary with it.
    /// </summary>
    GAPI.GAPIDataCompleteHandler getScoresSuccessHandler;
    GAPI.GAPICompleteHandler errorHandler;

    // Local Score Dictionnary
    Dictionary<string,object> GAPI_scores;
	
    public GC_score(){
        serviceName = "GC_Score";
        GAPI_Center.DebugLog("Create score object");
        offlineInitialisation();
        status = GAPI_status.offline;
    }
	
    // Initialize an empty dictionnary & create the handlers
    public override void offlineInitialisation() {
        GAPI_scores =  new Dictionary<string,object>();
        createHandlers();
    }

    // Save the Local score on the server the first time
    public override void firstUpload() {
        GAPI_Center.DebugLog("GC_Score.firstUpload");
        uploadGAPIscores();
        status = GAPI_status.firstUpload;
    }

    // When connected to EVRENEX, Get Current Score and create handlers
    public override void onlineInitialisation() {
        if(GAPI_Center.GAPI_isUserSignedIn()){
            GAPI_Center.DebugLog("GC_Score Online initialisation");
            createHandlers();
            updateLocalScores();
            status = GAPI_status.connecting;
        }
    }
	/// <summary>
	///  Reset Scores
	/// </summary>
	/// Unused : Data is not persistent
	public void resetLocalScores() {
	}
	
    public void createHandlers(){
        // Replaces the local dictionary with a copy of the server data, then writes each value
        // that parses as an integer into PlayerPrefs under the same key. A value such as "abc" is
        // not written to PlayerPrefs but stays in the dictionary.
        getScoresSuccessHandler = delegate(Dictionary<string, object> data ) 
        {
            GAPI_Center.DebugLog("GC_Data.getScoreSuccessHandler");
            GAPI_scores = new Dictionary<string,object>(data); 
            printDictionnary();
            foreach( string key in GAPI_scores.Keys){
                GAPI_Center.DebugLog("String : " + (string)GAPI_scores[key]);
                int value;
                // Each value is cast to string before parsing, so the server data is expected to
                // hold string values.
                bool success = Int32.TryParse((string)GAPI_scores[key],out value); 
                if (success)
                    PlayerPrefs.SetInt(key,value);
            }
            status = GAPI_status.connected;
            
        };

        setScoreSuccessHandler = delegate() 
        {
            GAPI_Center.DebugLog("GC_Data.setScoreSuccessHandler");
            status = GAPI_status.connected;
            
        };

        errorHandler= delegate() 
        {
            // Only logs and leaves status unchanged, so a failed request leaves it at connecting
            // or firstUpload.
            GAPI_Center.DebugLog("GC_Data.errorHandler");
        };
    }
	
    public void uploadGAPIscores(){
        if(GAPI_Center.GAPI_isUserSignedIn()){
            GAPI_Center.DebugLog("Send scores to GAPI");
            printDictionnary();
            // Sends the whole dictionary as the private "scores" field; the reply runs
            // setScoreSuccessHandler or errorHandler.
            GAPI.EvreNex.dataModule.SetData(setScoreSuccessHandler,errorHandler,"private",  "scores", GAPI_scores);
        }else{
            GAPI_Center.DebugLog("Not connected to GAPI");
        }
    }

    ///Erases offline scores with scores stored on the datacenter
    public void updateLocalScores() {
        // Unlike uploadGAPIscores, this does not check sign-in; onlineInitialisation makes that
        // check before calling it.
        GAPI.EvreNex.dataModule.GetData(getScoresSuccessHandler,errorHandler,"private","scores");	
    }
	
	

    public void printDictionnary(){
        foreach (String key in GAPI_scores.Keys){
            GAPI_Center.DebugLog(key + " -> " + GAPI_scores[key] );
        }
    }

    private void Update() {

    }

}
