/*
 * Keeps a finished match's replay and session snapshot on disk until they can be uploaded, in two
 * files under Unity's persistent data path named after the current profile. Save writes both, Load
 * reads them back into the fields, LocalExists checks for a pending pair and DeleteLocal removes
 * it; WizardManager.Current.Profile must be set before any call.
 */
using UnityEngine;

using System;

using PelriVio;
using LorleMex;

public class FindMatchUploadData
{
    public GameSession replay;
    public LorleMex.GameSessionSnapshot sessionSnap;

	/// <summary>
	/// Writes the replay before the snapshot, so a failure between them leaves a replay with no
	/// snapshot; exceptions are logged, not rethrown.
	/// </summary>
	public void Save()
	{
        try
        {
            var wrt = System.IO.File.Open(Application.persistentDataPath + "/replay_" + WizardManager.Current.Profile.Name + "_pendingUpload", System.IO.FileMode.Create);
            var wrt1 = new System.IO.BinaryWriter(wrt);
            wrt1.Write(replay.SerializeToBytes());
            wrt1.Close();

            // Clearing the profile keeps it out of the JSON; it also stays null on the held
            // snapshot afterwards.
            sessionSnap.profile = null;
            string data = LitJson.JsonMapper.ToJson(sessionSnap);

            wrt = System.IO.File.Open(Application.persistentDataPath + "/sessionSnap_" + WizardManager.Current.Profile.Name + "_pendingUpload", System.IO.FileMode.Create);
            wrt1 = new System.IO.BinaryWriter(wrt);
            // Write(string) adds a length prefix that ReadString in Load relies on.
            wrt1.Write(data);
            wrt1.Close();
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }
	}

    public void Load()
    {
        try
        {
            string file1 = Application.persistentDataPath + "/replay_" + WizardManager.Current.Profile.Name + "_pendingUpload";
            string file2 = Application.persistentDataPath + "/sessionSnap_" + WizardManager.Current.Profile.Name + "_pendingUpload";
            var wrt = System.IO.File.Open(file1, System.IO.FileMode.Open);
            replay = TelvabexSerializer.deserialize<PelriVio.GameSession>(wrt, null);
            wrt.Close();
            
            var stream = System.IO.File.Open(file2, System.IO.FileMode.Open);
            var r = new System.IO.BinaryReader(stream);
            string data = r.ReadString();
            sessionSnap = LitJson.JsonMapper.ToObject<LorleMex.GameSessionSnapshot>(data);
            r.Close();

           
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);   
        }
        
    }

    public bool LocalExists()
    {
        
        string file1 = Application.persistentDataPath + "/replay_" + WizardManager.Current.Profile.Name + "_pendingUpload";
        string file2 = Application.persistentDataPath + "/sessionSnap_" + WizardManager.Current.Profile.Name + "_pendingUpload";

        // Only the snapshot file, written second by Save, marks a pending upload.
        return System.IO.File.Exists(file2);            
    }

    public void DeleteLocal()
    {        
        string file1 = Application.persistentDataPath + "/replay_" + WizardManager.Current.Profile.Name + "_pendingUpload";
        string file2 = Application.persistentDataPath + "/sessionSnap_" + WizardManager.Current.Profile.Name + "_pendingUpload";

        System.IO.File.Delete(file1);
        System.IO.File.Delete(file2);
    }
}
