/*
 * Holds one satellite's per-band signal values for an epoch, along with its Prn and constellation.
 * SetSnr sorts readings into three band slots, and PrnReal subtracts a per-constellation offset
 * from Prn.
 */
namespace QUADATIA.CommunicationLibrary
{
  public struct MeasEpoch
  {
    private double l1Snr;
    private double l2Snr;
    private double l5Snr;

    public double L1Snr
    {
      get
      {
        return this.l1Snr;
      }
      private set
      {
        this.l1Snr = value;
      }
    }

    public double L2Snr
    {
      get
      {
        return this.l2Snr;
      }
      private set
      {
        this.l2Snr = value;
      }
    }

    public double L5Snr
    {
      get
      {
        return this.l5Snr;
      }
      private set
      {
        this.l5Snr = value;
      }
    }

    public int Prn;
    public SvType svType;

    public int PrnReal
    {
      get
      {
        // Example: GLONASS Prn 38 gives 1 and Galileo Prn 71 gives 1, while GPS and other types
        // return Prn unchanged.
        switch (this.svType)
        {
          case SvType.GPS:
            return this.Prn;
          case SvType.GLONASS:
            return this.Prn - 37;
          case SvType.SBAS:
            return this.Prn - 119;
          case SvType.GALILEO:
            return this.Prn - 70;
          default:
            return this.Prn;
        }
      }
    }

    /// <summary>
    /// Every signal type except GPS_L1PY and GPS_L2PY gets 10.0 added, and types without a case are
    /// ignored. Called on a struct copy read from a list, the change stays in that copy.
    /// </summary>
    public void SetSnr(SignalType signalType, double snr)
    {
      if (signalType != SignalType.GPS_L1PY && signalType != SignalType.GPS_L2PY)
        snr += 10.0;
      switch (signalType)
      {
        case SignalType.GPS_L1CA:
        case SignalType.GLO_L1CA:
        case SignalType.GAL_L1A:
        case SignalType.GEO_L1CA:
          this.L1Snr = snr;
          break;
        case SignalType.GPS_L2C:
        case SignalType.GLO_L2CA:
        case SignalType.GAL_E5:
          this.L2Snr = snr;
          break;
        case SignalType.GPS_L5:
        case SignalType.GAL_E6A:
          this.L5Snr = snr;
          break;
      }
    }
  }
}
