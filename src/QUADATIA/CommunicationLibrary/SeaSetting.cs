/*
 * Holds one set of device settings as public fields, and the constructor calls Reset so a new
 * instance starts from the same defaults that Reset restores later.
 */
namespace QUADATIA.CommunicationLibrary
{
	public class SeaSetting
	{
		public SeaSetting()
		{
			// This makes a new instance match a freshly reset one.
			this.Reset();
		}

		/// <summary>
		/// Overwrites all fourteen fields, which discards any values a caller set.
		/// </summary>
		public void Reset()
		{
			this.IsSounding = true;			//测探开启
			this.Gain = 1;
			this.IsAutoGain = false;
			this.Power = 1;//功率 高
			this.IsAutoPower = false;
			this.CutWater = 0;
			this.BackLight = 1;
			this.ImpulseWidth = 1;//1毫秒
			this.SoundSpeed = 1300;//1300
			this.Doorsill = 1;//门槛低
			this.IsAutoDoorsill = false;
			this.BaudRateID = 2;//115200
			this.IsBTOpen = true;//开启蓝牙
			this.Voltage = 0;//正常情况下，水深小于50米，电压是0V;大于50米时，电压为5V
		}


		public bool IsSounding;

		public short Gain;

		public bool IsAutoGain;

		public short Power;

		public bool IsAutoPower;

		public short CutWater;

		public short BackLight;

		public short ImpulseWidth;

		public short SoundSpeed;

		public short Doorsill;

		public bool IsAutoDoorsill;

		public short BaudRateID;

		public bool IsBTOpen;

		public short Voltage;
	}
}
