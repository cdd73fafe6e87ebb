/*
 * Tracks which player objects touch this collider, keyed by instance id, and raises events when
 * they enter, collide and exit. Collision and trigger callbacks call Entered, which either adds a
 * player and raises the enter event or marks an existing one as Staying. Exited only clears
 * Staying. A coroutine, started when the first player is added, runs after each physics step: it
 * removes entries not re-marked during that step, raises exit events for them and clears the flags
 * on the rest. The coroutine ends once no players remain. Disabling the handler raises exit events
 * for every live entry and disables the collider.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhysicsZoneHandler : MonoBehaviour
{
	private class ContactInfo
	{
		/// <summary>
		/// Set by every enter and stay callback and cleared after each physics step, so an entry
		/// survives only while some callback keeps confirming it.
		/// </summary>
		public bool Staying;
		public GameObject GameObject;
	}

	// Declare our delegates.
	public delegate void PhysicsZoneEventHandler(PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info);
	public delegate void PhysicsZoneCollisionEventHandler(PhysicsZoneHandler handler, PhysicsZoneCollisionEventInfo info);

	// Declare our events.
	public event PhysicsZoneCollisionEventHandler OnPlayerCollidedWithZone;
	public event PhysicsZoneEventHandler OnPlayerEnteredZone;
	public event PhysicsZoneEventHandler OnPlayerExitedZone;

	/// <summary>
	/// Keyed by game object instance id, so duplicate callbacks for one object share a single
	/// entry.
	/// </summary>
	private Dictionary<int, ContactInfo> Touching = new Dictionary<int, ContactInfo>();

	private void OnEnable()
	{
		gameObject.GetComponent<Collider2D>().enabled = true;
	}

	private void OnDisable()
	{
		Purge();
		gameObject.GetComponent<Collider2D>().enabled = false;
	}

	#region Collision Calls
	private void OnCollisionEnter2D(Collision2D col)
	{
		IPlayer player;

		player = col.gameObject.GetGameInterface<IPlayer>();
		if (player == null)
		{
			return;
		}

		// The collision event fires only when this contact newly adds the player, not on every
		// contact.
		if (Entered(player))
		{
			if (OnPlayerCollidedWithZone != null)
			{
				OnPlayerCollidedWithZone(this, new PhysicsZoneCollisionEventInfo(col, player));
			}
		}
	}

	private void OnCollisionStay2D(Collision2D col)
	{
		IPlayer player;

		player = col.gameObject.GetGameInterface<IPlayer>();
		if (player == null)
		{
			return;
		}

		// A stay callback can add a player again after the coroutine has removed it, and the
		// collision event then fires once more.
		if (Entered(player))
		{
			if (OnPlayerCollidedWithZone != null)
			{
				OnPlayerCollidedWithZone(this, new PhysicsZoneCollisionEventInfo(col, player));
			}
		}
	}

	private void OnCollisionExit2D(Collision2D col)
	{
		IPlayer player;

		player = col.gameObject.GetGameInterface<IPlayer>();
		if (player == null)
		{
			return;
		}

		// The entry is not removed here. The coroutine removes it after the step, so leaving and
		// re-entering within one step raises no events.
		Exited(player);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		IPlayer player;

		player = other.gameObject.GetGameInterface<IPlayer>();
		if (player == null)
		{
			return;
		}

		Entered(player);
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		IPlayer player;

		player = other.gameObject.GetGameInterface<IPlayer>();
		if (player == null)
		{
			return;
		}

		Entered(player);
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		IPlayer player;

		player = other.gameObject.GetGameInterface<IPlayer>();
		if (player == null)
		{
			return;
		}

		Exited(player);
	}
	#endregion

	private bool Entered(IPlayer p)
	{
		if (!Touching.ContainsKey(p.gameObject.GetInstanceID()))
		{
			ContactInfo info;

			info = new ContactInfo();
			info.Staying = true;
			info.GameObject = p.gameObject;

			Touching.Add(p.gameObject.GetInstanceID(), info);
			if (OnPlayerEnteredZone != null)
			{
				OnPlayerEnteredZone(this, new PhysicsZoneHandlerEventInfo(p));
			}

			if (Touching.Count == 1)
			{
				// Starts the coroutine only when the set goes from empty to one entry, since a
				// running coroutine already covers later additions.
				StartCoroutine("AfterFixedUpdate");
			}

			return true;
		}
		else
		{
			Touching[p.gameObject.GetInstanceID()].Staying = true;
		}

		return false;
	}

	private bool Exited(IPlayer p)
	{
		if (Touching.ContainsKey(p.gameObject.GetInstanceID()))
		{
			Touching[p.gameObject.GetInstanceID()].Staying = false;
			return true;
		}

		return false;
	}

	private IEnumerator AfterFixedUpdate()
	{
		// Exits once the set is empty. The next Entered starts a new coroutine.
		while (Touching.Count > 0)
		{
			List<int> delete;

			// Waits until the end of the physics step, so all enter, stay and exit callbacks of
			// that step are counted first.
			yield return new WaitForFixedUpdate();

			delete = null;
			foreach (KeyValuePair<int, ContactInfo> item in Touching)
			{
				if (!item.Value.Staying)
				{
					if (delete == null)
					{
						delete = new List<int>();
					}

					delete.Add(item.Key);
				}
				else
				{
					// The flag is reset, so each entry must be confirmed again during the next
					// step.
					item.Value.Staying = false;
				}
			}

			if (delete != null)
			{
				foreach (int instanceID in delete)
				{
					ContactInfo info;

					info = Touching[instanceID];

					Touching.Remove(instanceID);

					// Entries whose object has been destroyed are removed without an exit event.
					if (info.GameObject != null)
					{
						if (OnPlayerExitedZone != null)
						{
							OnPlayerExitedZone(this, new PhysicsZoneHandlerEventInfo(info.GameObject.GetGameInterface<IPlayer>()));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Raises exit events for every entry whose object still exists, then clears all entries.
	/// </summary>
	private void Purge()
	{
		foreach (ContactInfo info in Touching.Values)
		{
			if (info.GameObject != null)
			{
				if (OnPlayerExitedZone != null)
				{
					OnPlayerExitedZone(this, new PhysicsZoneHandlerEventInfo(info.GameObject.GetGameInterface<IPlayer>()));
				}
			}
		}
		Touching.Clear();
	}

	public bool PlayerIsTouching(IPlayer p)
	{
		return Touching.ContainsKey(p.gameObject.GetInstanceID());
	}

	public IEnumerable<IPlayer> PlayersTouching
	{
		get
		{
			if (Touching.Count == 0)
			{
				return Enumerable.Empty<IPlayer>();
			}
			// A lazy query: it is evaluated on each enumeration and skips entries whose object was
			// destroyed.
			return from o in Touching where o.Value.GameObject != null select o.Value.GameObject.GetGameInterface<IPlayer>();
		}
	}

	public int PlayersTouchingCount
	{
		get
		{
			// Counts every entry, including ones whose object has been destroyed, so it can be
			// larger than the number PlayersTouching yields.
			return Touching.Count;
		}
	}
}
