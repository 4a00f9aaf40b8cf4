using UnityEngine;

public class SocialBootstrap : MonoBehaviour {
	private static bool authenticated = false;

	// Callback that is given success of Game Center / Google Play login
	private void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Logged in successfully");
		} else {
			Debug.Log ("Failed to log in");
		}
	}

	void Start() {
		// The static flag allows one attempt per app run, even if this component is created again.
		// It is set before the result arrives.
		if (!authenticated) {
			Social.localUser.Authenticate(ProcessAuthentication);
			authenticated = true;
		}
	}
}
