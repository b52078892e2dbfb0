/*
 * A plain List of MeasEpoch structs; indexing returns copies, so store edited items back.
 */
using System.Collections.Generic;

namespace QUADATIA.CommunicationLibrary
{
  public class MeasEpochCollection : List<MeasEpoch>
  {
    public MeasEpochCollection()
    {
    }
  }
}
