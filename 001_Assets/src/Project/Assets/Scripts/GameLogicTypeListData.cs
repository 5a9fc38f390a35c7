/*
 * ScriptableObject holding the game logic entries, loaded from the Resources asset
 * "gameLogicTypeList". getModeReadableName matches names exactly on this instance. The static
 * GetDataOf matches case-insensitively and GetDataAt indexes with range checks; each static call
 * runs Resources.Load again.
 */
using UnityEngine;

public class GameLogicTypeListData : ScriptableObject
{
	public GameLogicTypeData[]	logics;

	public string	getModeReadableName( string logic )
	{
		foreach( GameLogicTypeData data in logics )
		{
			if( data.name == logic )
				return data.readableName;
		}

		// No exact name match yields an empty string rather than null.
		return string.Empty;
	}

	public static GameLogicTypeListData	Get()
	{
		GameLogicTypeListData	GLTList = (GameLogicTypeListData)Resources.Load( "gameLogicTypeList" , typeof( GameLogicTypeListData ) );
		return GLTList;
	}

	public static GameLogicTypeData GetDataOf( string difficulty )
	{
		GameLogicTypeListData	DataList = (GameLogicTypeListData)Resources.Load( "gameLogicTypeList" , typeof( GameLogicTypeListData ) );
		GameLogicTypeData		Data	= null;
		foreach( GameLogicTypeData item in DataList.logics )
		{
			// Both sides are lowercased, so "Race" matches an entry named "race"; the first match
			// wins and none gives null.
			if( item.name.ToLower() == difficulty.ToLower() )
			{
				return item;
			}
		}

		return Data;
	}

	public static GameLogicTypeData GetDataAt( int index )
	{
		// Out-of-range indices log an error and return null. With 3 entries, -1 and 3 are rejected
		// and 2 is the last index accepted.
		if( index < 0 )
		{
			Debug.LogError( "GameLogicTypeData index less than 0" );
			return null;
		}

		GameLogicTypeListData		DataList = (GameLogicTypeListData)Resources.Load( "gameLogicTypeList" , typeof( GameLogicTypeListData ) );

		if( index >= DataList.logics.Length )
		{
			Debug.LogError( "GameLogicTypeData index is out of range" );
			return null;
		}
		return DataList.logics[index];
	}
}
