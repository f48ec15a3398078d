/*
 * Serializable shapes for nickname creation: the post carries an account key and nickname, and the
 * response returns an int result with a list of rows.
 */
using System.Collections.Generic;

[System.Serializable]
internal struct NICK_CREATE_INFO_POST
{
	public NICK_CREATE_INFO_DATA NICK_CREATE_INFO;

	[System.Serializable]
	public struct NICK_CREATE_INFO_DATA
	{
		public string ACC_UKEY;
		public string GAME_NICK;
	}
}

[System.Serializable]
public struct NICK_CREATE_INFO_RESPONSE
{
	public int RETURN_V;
	public List<NICK_CREATE_INFO_DATA> NICK_CREATE_INFO;

	[System.Serializable]
	public struct NICK_CREATE_INFO_DATA
	{
		public string GEM;
		public string GAME_NICK;
		public int CHANGE_NICK_NUM;
	}
}
