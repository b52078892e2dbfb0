/*
 * Describes one UIHpcType variant: Q5 image and text resources, base/rover support, and no
 * caster-table support.
 */
using System.Collections.Generic;
using System.Drawing;

using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    public class Q5H : UIHpcType
    {
        /// <summary>
        /// The cast throws InvalidCastException unless ConnectTable is really a
        /// List&lt;ConnectType&gt;.
        /// </summary>
        public override void Clear() => ((List<ConnectType>)ConnectTable).Clear();

        public override Image InuseImageUI => Resources.HPC_Q5;

        public override string ConnectImageUI => Resources.Txt_HPC_Q5;

        public override bool IsSupportBaseRover => true;
        public override bool IsSupportCasterTable => false;
    }
}
