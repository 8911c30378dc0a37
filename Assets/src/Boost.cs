/*
 * Builds three shared boost records from the account's current counts, with each icon loaded from
 * Resources, and hands them out by index. Init must run before any of them or an AtIndex result is
 * non-null. The counts are copied, so later account changes reach these records only if Init runs
 * again.
 */
using UnityEngine;

public class Boost
{
	public static Boost skip;
	public static Boost budd;
	public static Boost chil;

	public string id;
	public string title;
	public string description;
	public int quantity;
	public int colidx;

	public Texture2D icon;

	public Boost (int quantity, string id, string title, string description, string icondir, int colidx) 
	{
		this.id = id;
		this.title = title;
		this.description = description;
		this.quantity = quantity;
		// If nothing loads at icondir as a Texture2D, the as-cast leaves icon null.
		this.icon = Resources.Load(icondir, typeof(Texture2D)) as Texture2D;
		this.colidx = colidx;
	}
	
	public static void Init ()
	{
		int[] qtys = new int[]{
			Account.skips, 
			Account.buddies, 
			Account.chills
		};

		skip = new Boost (qtys[0],
		                  "skip",
		                  "Skip Board",
		                  "Stuck? Don't like your board? Skip it and it's gone!",
		                  "Boosts/BS",
		                  26);
		
		budd = new Boost (qtys[1],
		                  "buddy",
		                  "Bonus Buddy",
		                  "Put a ring on the first letter of the Bonus word!",
		                  "Boosts/BB",
		                  18);
		
		chil = new Boost (qtys[2],
		                  "chill",
		                  "Chill Out",
		                  "Need a breather? Stop the clock for 15 seconds!",
		                  "Boosts/CO",
		                  19);
	}
	
	/// <summary>
	/// Index 0 gives skip and 1 gives budd. Every other value, including negatives and anything
	/// above 1, gives chil.
	/// </summary>
	public static Boost AtIndex (int idx)
	{
		switch (idx)
		{
			case 0:
				return skip;
			
			case 1:
				return budd;
			
			default:
				return chil;
		}
	}
}
