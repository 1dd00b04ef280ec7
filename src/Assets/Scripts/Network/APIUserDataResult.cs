/*
 * Copies the user fields of an API reply into plain fields. SafeGetFromDictiony returns null for a
 * missing key or a null dictionary, so absent keys are tolerated. restore_savedata arrives as a
 * URL-escaped JSON string and is unescaped, then deserialized. If the result is not a JSON object,
 * the field ends up null.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Obnedor;

public class APIUserDataResult {


	public int member_id;
	public int pocket_wing;
	public int stock_wing;
	public int crystal;

	public string	invite_code;
	public bool		invitee_flg;		// 招待されている者かどうか。
	public int		invited_count;		// 招待した人数。

	public Dictionary< string , object> restore_savedata;

	public APIUserDataResult (Dictionary< string , object >dictionary)
	{
		this.member_id = ObnedorTools.ToInt (SafeGetFromDictiony("member",dictionary));
		this.pocket_wing = ObnedorTools.ToInt (SafeGetFromDictiony ("pocket", dictionary));
		this.stock_wing = ObnedorTools.ToInt (SafeGetFromDictiony ("stock", dictionary));
		this.crystal = ObnedorTools.ToInt (SafeGetFromDictiony ("crystal", dictionary));
		this.invite_code = SafeGetFromDictiony ("invite_code", dictionary) as string;
		// invitee arrives as a number, and any non-zero value counts as true.
		this.invitee_flg = ObnedorTools.ToInt ( SafeGetFromDictiony("invitee",dictionary) ) != 0;
		this.invited_count = ObnedorTools.ToInt ( SafeGetFromDictiony("invited_count",dictionary) );
		string dumpData = WWW.UnEscapeURL( (string) SafeGetFromDictiony ("restore_savedata", dictionary) );
		this.restore_savedata = Json.Deserialize (dumpData) as Dictionary<string, object>;
	}

	/// <summary>
	/// Both the null-dictionary case and the missing-key case yield null, which the callers then
	/// convert or cast.
	/// </summary>
	protected static object SafeGetFromDictiony(string key,Dictionary<string,object> dic)
	{
		if(dic == null)
		{
			return null;
		}
		if(dic.ContainsKey(key))
		{
			return dic[key];
		}
		return null;
	}
}
