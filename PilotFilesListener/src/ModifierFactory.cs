/*
 * Creates a modifier for a backend that works on the local changeset data source and resolves
 * merge conflicts by keeping local changes.
 */
using Ascon.Pilot.DataClasses;
using Ascon.Pilot.DataModifier;

namespace PilotFilesListener
{
	public class ModifierFactory : IModifierFactory
	{
		public IModifier GetModifier(IBackend backend)
		{
			return new Modifier(
				backend,
				ChangesetDataSource.LocalDataSource,
				MergeChangePolicy.KeepMine,
				true);
		}
	}

	public interface IModifierFactory
	{
		IModifier GetModifier(IBackend backend);
	}
}
