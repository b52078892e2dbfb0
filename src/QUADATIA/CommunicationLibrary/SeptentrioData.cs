/*
 * Adds a receiver-info slot and a measurement-epoch RealTimeData slot to GpsData.
 */
namespace QUADATIA.CommunicationLibrary
{
  public class SeptentrioData : GpsData
  {
    public RealTimeData<OemInfo> OemInfo;
    public RealTimeData<MeasEpochCollection> MeasEpochs;

    public SeptentrioData()
    {
      OemInfo = new RealTimeData<OemInfo>();
      MeasEpochs = new RealTimeData<MeasEpochCollection>();
    }

    /// <summary>
    /// Only the base reset runs, and the two slots here are not replaced.
    /// </summary>
    public override void Reset()
    {
      base.Reset();
    }
  }
}
