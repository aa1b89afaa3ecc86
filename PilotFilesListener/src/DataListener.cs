/*
 * Receives object-change callbacks from the server connection and passes the changed objects to
 * listeners registered by object id.
 */
using System;
using System.Collections.Generic;
using Ascon.Pilot.DataClasses;
using Ascon.Pilot.Transport;

namespace PilotFilesListener
{
	internal class DataListener : IDataSource, ICallbacksListener
	{
		/// <summary>
		/// One instance is shared by the change callback and the subscribe methods, so
		/// subscriptions made here apply to the changesets passed in by OnObjectsChange.
		/// </summary>
		private readonly Notifier _objectNotifier = new Notifier();

		public void OnObjectsChange(DChangeset changeSet)
		{
			_objectNotifier.Notify(changeSet.Changed);
		}

		public void OnNotifyChangeAsyncCompleted(DChangeset changeSet)
		{
		}

		public void NotifyChangeAsyncError(Guid identity, ProtoExceptionInfo exception)
		{
		}

		public void Subscribe(IEnumerable<Guid> ids, IObjectChangeListener listener)
		{
			_objectNotifier.Subscribe(ids, listener);
		}

		public void Unsubscribe(IEnumerable<Guid> ids, IObjectChangeListener listener)
		{
			_objectNotifier.Unsubscribe(ids, listener);
		}
	}
}
