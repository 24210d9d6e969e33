/*
 * Wraps Unity's network discovery as a single instance that is started in Awake, and passes each
 * broadcast's sender address and payload to onServerDetected.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerDiscovery : NetworkDiscovery
{
	static PlayerDiscovery instance;

	public static PlayerDiscovery Instance {
		get { return instance; }
	}

	public System.Action<string, string> onServerDetected;

	private void OnServerDetected(string iPAddress, string data) {
		if(onServerDetected != null) {
			onServerDetected(iPAddress, data);
		}
	}


	private void Awake() {
		if(instance == null) {
			instance = this;
		}
		else if (this != instance) {
			Destroy(gameObject);
		}

		Initialize();
	}

	public override void OnReceivedBroadcast(string iPAddress, string data) {
		OnServerDetected(iPAddress.Split(':')[3], data);
	}

	public void SetBroadcastData(string data) {
		broadcastData = data;
	}
}
