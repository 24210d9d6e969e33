using Framework.Utils;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OfflineCall
{
    public string service;
    public List<OfflineCallParam> parameters = new List<OfflineCallParam>();
}

[System.Serializable]
public class OfflineCallParam
{
    public string key;
    public string value;
}

public class QueueManager : MonoSingleton<QueueManager>
{

    public bool connectionAvailable = true;
    public string checkConnectionUrl = "http://google.com";

    public List<OfflineCall> calls = new List<OfflineCall>();

    void Start()
    {
        // An empty string means no queue was saved, and it yields an empty list.
        string jsonCalls = PlayerPrefs.GetString("offlineCalls", "");
        calls = ReadJsonString(jsonCalls);

        if (calls == null)
        {
            calls = new List<OfflineCall>();
        }
    }

    public IEnumerator CheckInternetConnection()
    {
        // Reachability is tested by fetching checkConnectionUrl. Any error marks the connection as
        // unavailable.
        WWW www = new WWW(checkConnectionUrl);
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
            connectionAvailable = false;
        }
        else
        {
            connectionAvailable = true;

            // Log in again before replaying the queue. Calls are sent once the web API answers this
            // login, even a refused one: a queued registration makes the student it asks for.
            MonoSingleton<RequestsManager>.Instance.StudentLogin(MonoSingleton<PlayerData>.Instance.data.user_name, MonoSingleton<PlayerData>.Instance.data.password, MonoSingleton<PlayerData>.Instance.data.code);

            // The login runs elsewhere, so poll busy once per frame until it finishes.
            while (RequestsManager.Instance.busy)
            {
                yield return null;
            }

            if (RequestsManager.Instance.online)
            {
                foreach (OfflineCall call in calls)
                {
                    // Sending does not dequeue a call. It stays saved until RemoveOfflineCall
                    // runs.
                    RequestsManager.Instance.SendOfflineCall(call);
                }
            }

        }
    }

    public void AddOfflineCall(OfflineCall call)
    {
        calls.Add(call);

        string jsonCalls = ConvertToJsonString(calls);
        // Every change rewrites the whole queue to PlayerPrefs so it survives an app restart.
        PlayerPrefs.SetString("offlineCalls", jsonCalls);

        RequestsManager.Instance.success = true;
    }

    public IEnumerator RemoveOfflineCallCoroutine(OfflineCall call)
    {
        yield return new WaitForSeconds(1.5f);
        RemoveOfflineCall(call);
    }

    public void RemoveOfflineCall(OfflineCall call)
    {
        // Remove matches by reference, so pass an instance taken from calls.
        calls.Remove(call);

        string jsonCalls = ConvertToJsonString(calls);
        PlayerPrefs.SetString("offlineCalls", jsonCalls);
    }

    private List<OfflineCall> ReadJsonString(string callsString)
    {
        List<OfflineCall> callsList = new List<OfflineCall>();

        if (!callsString.Equals(""))
        {
            // Objects stored as quoted string values are unquoted here so they parse as JSON
            // objects. ConvertToJsonString escapes every brace of a value, so none of its values is
            // unquoted: each comes back as the string it was.
            callsString = callsString.Replace("\"{", "{").Replace("}\"", "}");
            Debug.Log(callsString);
            Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(callsString);

            // The expected shape mirrors ConvertToJsonString:
            // {"Calls":{"OfflineCall":[{"service":..,"params":[{"key":..,"value":..}]}]}}.
            List<object> calls = (List<object>)((Dictionary<string, object>)json["Calls"])["OfflineCall"];
            foreach (Dictionary<string, object> call in calls)
            {
                OfflineCall callInst = new OfflineCall();
                callInst.service = (string)(call["service"]);

                List<object> parameters = (List<object>)(call["params"]);
                foreach (Dictionary<string, object> parameter in parameters)
                {
                    OfflineCallParam paramInst = new OfflineCallParam();
                    paramInst.key = (string)parameter["key"];
                    paramInst.value = parameter["value"].ToString();

                    callInst.parameters.Add(paramInst);
                }

                callsList.Add(callInst);
            }
        }

        return callsList;
    }

    private string ConvertToJsonString(List<OfflineCall> offlineCalls)
    {
        string jsonString = "{\"Calls\":{";

        jsonString += "\"OfflineCall\":[";
        foreach (OfflineCall call in offlineCalls)
        {
            jsonString += "{";
            jsonString += "\"service\":\"" + call.service + "\",";
            jsonString += "\"params\":";

            jsonString += "[";
            foreach (OfflineCallParam parameter in call.parameters)
            {
                jsonString += "{\"key\":\"" + parameter.key + "\",";
                // A value is written as a JSON string: backslashes and quotes escaped, and braces as
                // \u007b and \u007d so that ReadJsonString unquotes none of it. Null is written empty.
                jsonString += "\"value\":\"" + (parameter.value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("{", "\\u007b").Replace("}", "\\u007d") + "\"},";
            }
            // This drops the comma after the last parameter. With no parameters the string ends in
            // "[" and nothing is removed.
            jsonString = jsonString.TrimEnd(',');
            jsonString += "]";

            jsonString += "},";
        }
        // An empty queue gives {"Calls":{"OfflineCall":[]}}.
        jsonString = jsonString.TrimEnd(',');
        jsonString += "]";

        jsonString += "}}";

        return jsonString;
    }

}
