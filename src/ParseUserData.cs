/*
 * Wraps one Parse object of class ParseUserData that links a user to a save file. The constructor
 * builds a new, unsaved object. Fetch, run as a coroutine, either adopts the stored object for the
 * current user or saves the new one when nothing usable comes back. Commit saves whatever is held.
 * Both poll their task once per frame and report through an optional callback.
 */
using System.Collections;
using Collection = System.Collections.Generic;
using Parse;

using UnityEngine;


public class ParseUserData {

	private const string className = "ParseUserData";
	private const string saveFileVarName = "saveFile";
	private const string userVarName = "user";

	private ParseObject _parseObject;

	/*
	 Construction
	 */
	public ParseUserData(ParseUser user){
		_parseObject = new ParseObject(className);

		// The ACL grants access to the given user alone, with public read and write both off.
		ParseACL acl = new ParseACL(user);
		acl.PublicReadAccess = false;
		acl.PublicWriteAccess = false;
		_parseObject.ACL = acl;

		this.user = user;
	}

	#region Setter/Getter
	public ParseUser user {
		get {
			if(!_parseObject.ContainsKey (userVarName)) {
				return null;
			}
			return _parseObject.Get<ParseUser>(userVarName);
		}
		set {
			_parseObject[userVarName] = value;
		}
	}

	public ParseFile saveFile {
		get {
			if(!_parseObject.ContainsKey (saveFileVarName)) {
				return null;
			}
			return _parseObject.Get<ParseFile>(saveFileVarName);
		}
		set {
			_parseObject[saveFileVarName] = value;
		}
	}

	public ParseObject parseObject{
		get {
			return _parseObject;
		}
	}

	#endregion Setter/Getter

	#region PUBLIC METHODS


	/*
	 Fetch data from CloudService
	*/
	public IEnumerator Fetch(FetchDelegate OnComplete){
		Debug.Log ("ParseUserData / Fetch Async");
		// The query matches ParseUser.CurrentUser, not the user given to the constructor.
		ParseQuery<ParseObject> query = ParseObject.GetQuery (className).WhereEqualTo (userVarName, ParseUser.CurrentUser);

		var queryTask = query.FirstAsync ();
		while(!queryTask.IsCompleted){
			yield return null;
		}
		Debug.Log("Fetch Async: completed: " + queryTask.IsCompleted + "\nIsFaulted: " + queryTask.IsFaulted + "\nIsCanceled: " + queryTask.IsCanceled);


		bool createNewObject = false;
		// A cancelled or faulted query, or an empty result, falls through to creating a new
		// record. OnComplete runs at most once on every path.
		if (!queryTask.IsCanceled && !queryTask.IsFaulted) {
			if(queryTask.Result != null) {
				Debug.Log ("ParseUserData / Fetch Async Completed\nResult: " + queryTask.Result.ObjectId);
				_parseObject = queryTask.Result;
			}
			else {
				createNewObject = true;
			}

			if (OnComplete != null && !createNewObject){
				OnComplete(true, _parseObject);
			}
		} else {
			createNewObject = true;
		}

		if(createNewObject) {
			Debug.Log ("ParseUserData / Fetch Async Completed nothing found");
			Debug.Log(_parseObject[userVarName]);
			// Saves the object built by the constructor, with its user and ACL.
			var createTask = _parseObject.SaveAsync();
			while(!createTask.IsCompleted){
				yield return null;
			}
			Debug.Log("Create new Async: completed: " + createTask.IsCompleted + "\nIsFaulted: " + createTask.IsFaulted + "\nIsCanceled: " + createTask.IsCanceled);

			if(!createTask.IsCanceled && !createTask.IsFaulted) {

				if (OnComplete != null){
					OnComplete(true, _parseObject);
				}
			} else{
				Debug.Log ("ParseUserData / Create new Async failed");
				if (OnComplete != null){
					// On failure the callback receives null rather than the unsaved object.
					OnComplete(false, null);
				}
			}
		}
	}

	/*
	 send data to CloudService
	*/
	public IEnumerator Commit(SendDelegate OnComplete){
		Debug.Log ("ParseUserData / Send Async");

		// Sends any changes set through user or saveFile since the last save.
		var saveTask = _parseObject.SaveAsync();
		while(!saveTask.IsCompleted){
			yield return null;
		}
		Debug.Log("Send Async: completed: " + saveTask.IsCompleted + "\nIsFaulted: " + saveTask.IsFaulted + "\nIsCanceled: " + saveTask.IsCanceled);

		if(!saveTask.IsCanceled && !saveTask.IsFaulted) {
			Debug.Log ("ParseUserData / Send Async Completed");
			if(OnComplete != null){
				OnComplete(true);
			}
		} else {
			Debug.Log ("ParseUserData / Send Async failed");
			if(OnComplete != null){
				OnComplete(false);
			}
		}
	}

	#endregion PUBLIC METHODS

	public delegate void FetchDelegate(bool success, ParseObject data);
	public delegate void SendDelegate(bool success);


}
