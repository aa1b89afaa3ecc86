/*
 * Keeps a set of (object id, listener) pairs and, for each changed object, calls every listener
 * paired with its id.
 */
using Ascon.Pilot.DataClasses;

namespace PilotFilesListener
{
	/// <summary>Tells each listener of the changes to the objects it is subscribed to.</summary>
	internal class Notifier
	{
		/// <summary>
		/// A set of pairs means subscribing the same id and listener twice keeps one entry, and a
		/// single Unsubscribe removes it.
		/// </summary>
		private readonly HashSet<(Guid Id, IObjectChangeListener Listener)> _subscriptions = new();

		public void Subscribe(IEnumerable<Guid> ids, IObjectChangeListener listener)
		{
			lock (_subscriptions)
				_subscriptions.UnionWith(ids.Select(id => (id, listener)));
		}

		public void Unsubscribe(IEnumerable<Guid> ids, IObjectChangeListener listener)
		{
			lock (_subscriptions)
				_subscriptions.ExceptWith(ids.Select(id => (id, listener)));
		}

		public void Notify(IEnumerable<DObject> changed)
		{
			foreach (var obj in changed)
			{
				IObjectChangeListener[] listeners;
				// The matches are copied while the lock is held and called outside it, so a
				// listener may subscribe or unsubscribe during its call without altering a set
				// being enumerated.
				lock (_subscriptions)
					listeners = _subscriptions.Where(s => s.Id == obj.Id).Select(s => s.Listener).ToArray();
				foreach (var listener in listeners)
					listener.OnObjectChanged(obj);
			}
		}
	}
}
