/*
 * Coordinates local and online game data and achievements through the static GC_Data and
 * GC_Achievements objects that other code reads. Awake builds the offline objects and broadcasts
 * offline readiness. Start schedules TryToConnect, which retries every 5 seconds until EvreNex
 * user details exist and then registers a sign-in callback. A signed-in user triggers a data
 * check, and the found and not-found messages lead to online initialisation or a first upload.
 * With GC_USE_ASYNC_CONNECT, those steps are marked kUntested and Update drives them one service
 * at a time. Each stage is announced through Messenger broadcasts.
 */
using UnityEngine;

/*
 * GAPI Control Script
 */

namespace PRIROZA{
	public class GAPI_Center : MonoBehaviour {

		public static bool GC_DEBUG_LOG = false;
		public static bool GC_USE_GAPI = true;
		public static bool GC_OFFLINE_ACHIEVEMENTS = false;
		public static bool GC_USE_ASYNC_CONNECT = false;
		/// <summary>
		/// Set by onlineInitialisation and onGAPIDataNotFound in async mode; Update clears each
		/// flag when its sequence finishes.
		/// </summary>
		static bool canConnectAsync = false;
		static bool canDoFirstUploadAsync = false;

		public static GC_Achievements achievements;
		public static GC_Data data;

		//status
		private GAPI.GAPICompleteHandler signInCallback ;
		private bool hasAddedListeners = false;

		void Awake(){
			DebugLog("[GAPI_CENTER] : Start GAPI_Center object");
			
			offlineInitialisation();
			
			Messenger.Broadcast(UIMessages.GAPI_CENTER_INITIALISED_OFFLINE, MessengerMode.DONT_REQUIRE_LISTENER);
			}


		
		/// <summary>
		/// Returns true once offlineInitialisation has created both shared objects.
		/// </summary>
		public static bool GAPI_CenterInitialised()
		{
			if (achievements != null && data != null)
				return true;

			return false;

		}
		
		void Start () {

			DebugLog("[GAPI_Center] Try to connect");
			// The first attempt is delayed by two seconds; TryToConnect reschedules itself while
			// the user details are missing.
			Invoke("TryToConnect", 2);
			
			//listen for UI events
			if( GC_USE_GAPI ){
				// Both the register and sign-in UI messages go to the same handler.
				Messenger.AddListener(UIMessages.UI_REGISTER, onSignInButtonPressed);
				Messenger.AddListener(UIMessages.UI_SIGN_IN, onSignInButtonPressed);

				Messenger.AddListener (UIMessages.GAPI_DATA_FOUND, onGAPIDataFound);
				Messenger.AddListener(UIMessages.GAPI_DATA_NOT_FOUND, onGAPIDataNotFound);

				hasAddedListeners = true;
				}
			}
		

		void TryToConnect(){
			// If user details exist but GC_USE_GAPI is false, nothing happens and no retry is
			// scheduled.
			if( GC_USE_GAPI &&
				GAPI.EvreNex.userDetails != null){
					initGAPIAuthentication();
				}
			
			if( GAPI.EvreNex.userDetails == null ){
					DebugLog("EvreNex.userDetails is null");
					Invoke("TryToConnect", 5);
				}
			}


		public void offlineInitialisation(){
			if( data == null)
				data = new GC_Data();
			if( achievements == null){
				achievements = new GC_Achievements();
				// The checks read the data store, so they run once both objects exist.
				achievements.CheckAchievementsProgress();
				}
			}
		
		//BEGIN GAPI AUTHENTICATION
		void onSignInButtonPressed(){
			bool hasSigned =GAPI.EvreNex.userDetails.IsUserSignedIn();
			DebugLog("[GAPI_CENTER] : onSignInButtonPressed");
			DebugLog("[GAPI_CENTER] : !signed in -> EvreNex.userDetails.RedirectToIdentitySignin();");
			// Redirects without checking the hasSigned result.
			GAPI.EvreNex.userDetails.RedirectToIdentitySignin();
			}
		
		void onRegisterButtonPressed(){
			bool hasSigned =GAPI.EvreNex.userDetails.IsUserSignedIn();
			
			//if the user is not signed in
			if( !hasSigned )
				GAPI.EvreNex.userDetails.RedirectToIdentitySignin();
			}
		
		void initGAPIAuthentication(){
			DebugLog("GAPI_Center.initGAPIAuthentication");
			createHandlers();
			DebugLog("EvreNex.userDetails.InitSignInListener");
			// Calls the signInCallback built by createHandlers; userDetails must be non-null,
			// which TryToConnect checks before calling.
			GAPI.EvreNex.userDetails.InitSignInListener(signInCallback);
			}
		
		void createHandlers(){
			DebugLog("GAPI_Center.createHandlers");
			// When the handler is invoked, it checks sign-in again and continues to onGAPISignedIn
			// only for a signed-in user.
			signInCallback = new GAPI.GAPICompleteHandler(()=>{
				DebugLog("GAPI_Center.signInCallback");
				bool isSignedIn = GAPI.EvreNex.userDetails.IsUserSignedIn();
				if(isSignedIn)
					onGAPISignedIn();
				else
					DebugLog("[GAPI_CENTER] : USER IS NOT SIGNED IN");
				});
			Messenger.Broadcast(UIMessages.GAPI_STATUS_DID_CHANGE, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		
		public void onGAPISignedIn(){
			DebugLog("GAPI_Center.onGAPISignedIn");
			Messenger.Broadcast(UIMessages.GAPI_DID_CONNECT, MessengerMode.DONT_REQUIRE_LISTENER);
			// The listeners Start added for GAPI_DATA_FOUND and GAPI_DATA_NOT_FOUND take over when
			// those messages arrive.
			data.hasGAPIData();
			}
		
		
		public void onGAPIDataFound(){
			DebugLog("GAPI_Center.onGapiDataFound()");
			onlineInitialisation();
			Messenger.Broadcast(UIMessages.GAPI_STATUS_DID_CHANGE, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		
		public void onGAPIDataNotFound(){
			DebugLog("GAPI_Center.onGapiDataNotFound()");
			// Data is marked offline first; a signed-in user then gets an immediate first upload
			// of both services, or, in async mode, both are queued as kUntested for Update.
			data.status = GAPI_status.offline;
			if( GAPI_isUserSignedIn() ){
				if( !GC_USE_ASYNC_CONNECT ){
					data.firstUpload();
					achievements.firstUpload();
					}
				else{
					//set a boolean flag that we haven't used the new user data
					//and upload on Update
					data.status = GAPI_status.kUntested;
					achievements.status = GAPI_status.kUntested;
					canDoFirstUploadAsync = true;				
				}
				}
			Messenger.Broadcast(UIMessages.GAPI_STATUS_DID_CHANGE, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			//END GAPI AUTHENTICATION

		public void onlineInitialisation(){
			DebugLog("[GAPI_CENTER] : Online initialisation");

			if( !GC_USE_ASYNC_CONNECT )
			{
				achievements.onlineInitialisation();
				data.onlineInitialisation();
			}
			else
			{
				achievements.status = GAPI_status.kUntested;
				data.status = GAPI_status.kUntested;
				canConnectAsync = true;
			}
		}//END onlineInitialisation()

		public void Update()
		{
			// Each frame advances at most one step. Unless GC_OFFLINE_ACHIEVEMENTS is set, data is
			// not started until achievements report connected. Online readiness is broadcast once
			// data is connected.
			if (canConnectAsync) {
				if (!GC_OFFLINE_ACHIEVEMENTS && achievements.status == GAPI_status.kUntested) {
					achievements.onlineInitialisation ();
				}
				else if(!GC_OFFLINE_ACHIEVEMENTS && achievements.status != GAPI_status.connected)
				{
					//Still waiting for the achievement service
				}

				else if (data.status == GAPI_status.kUntested) {
					data.onlineInitialisation ();
				} 
				else if (data.status == GAPI_status.connected) { 
					//Data service has succeeded, even if achievement service failed
					Messenger.Broadcast (UIMessages.GAPI_CENTER_INITIALISED_ONLINE, MessengerMode.DONT_REQUIRE_LISTENER);
				
					//Reset flag
					canConnectAsync = false;
				}
			}//END if(canConnectAsync)	

			//We already have connected and now hope we can upload the first data
			if( canDoFirstUploadAsync )
			{
				// Data uploads first; while its status is neither kUntested nor connected, the
				// return waits for a later frame, and only then are achievements uploaded.
				if(data.status == GAPI_status.kUntested )
				{
					data.firstUpload();
				}
				else if( data.status != GAPI_status.connected )
				{
					return;
				}

				else if(achievements.status == GAPI_status.kUntested)
				{
					DebugLog("Data service successfully passed first upload");
					achievements.firstUpload();
				}
				else if(achievements.status != GAPI_status.connected)
				{
					return;
				}

				else{
					DebugLog("achievements service successfully passed first upload");
					canDoFirstUploadAsync = false;
				}
			}

		}//END Update()
		
		public static bool GAPI_isUserSignedIn(){
			// The null check runs first, so IsUserSignedIn is never called on missing user
			// details.
			return GAPI.EvreNex.userDetails != null && GC_USE_GAPI && GAPI.EvreNex.userDetails.IsUserSignedIn();
			}
		
		public static string GAPI_username(){
			if( GAPI_isUserSignedIn())
				return GAPI.EvreNex.userDetails.GetDisplayName();
			return "USER_ID_NOT_FOUND";
			}
		
		void OnDestroy() {	
			//stop listen for UI events
			if( GC_USE_GAPI && hasAddedListeners ){
				Messenger.RemoveListener(UIMessages.UI_SIGN_IN, onSignInButtonPressed);
				Messenger.RemoveListener(UIMessages.GAPI_DATA_FOUND, onGAPIDataFound);
				Messenger.RemoveListener(UIMessages.GAPI_DATA_NOT_FOUND, onGAPIDataNotFound);
				Messenger.RemoveListener(UIMessages.UI_REGISTER, onSignInButtonPressed);
				}
			}

		void OnApplicationQuit()
		{
			DebugLog("[GAPI] OnApplicationQuit()");
			if( GAPI_isUserSignedIn() ){
				// Clears every PlayerPrefs key on quit whenever a user is signed in.
				PlayerPrefs.DeleteAll();
				DebugLog("[GAPI] Player was signed in, deleting all data");
			}

		}

		public static void DebugLog(string stringToLog){
			// Every log call in this class is silent unless GC_DEBUG_LOG is true.
			if(GC_DEBUG_LOG) Debug.Log(stringToLog);
			}
		
		}// end of Class
	}//end of namespace
