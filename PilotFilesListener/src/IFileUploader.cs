/*
 * Declares a one-method contract that takes a changeset to upload.
 */
using Ascon.Pilot.DataClasses;
using Ascon.Pilot.DataModifier;
using Ascon.Pilot.Server.Api.Contracts;

namespace PilotFilesListener
{ 
  public  interface IFileUploader
  {
    void Upload(INChangesetData changeset);
  }
}
