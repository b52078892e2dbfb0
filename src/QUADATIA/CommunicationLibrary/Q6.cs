/*
 * Describes another UIHpcType variant that shows the HPC_Q5 image and text resources, with
 * base/rover support and no caster-table support.
 */
using System.Collections.Generic;
using System.Drawing;

using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    public class Q6 : UIHpcType
    {
        /// <summary>
        /// Empties the table in place; ConnectTable must be a List&lt;ConnectType&gt;, or the cast
        /// throws.
        /// </summary>
        public override void Clear() => ((List<ConnectType>)ConnectTable).Clear();

        public override Image InuseImageUI => Resources.HPC_Q5;

        public override string ConnectImageUI => Resources.Txt_HPC_Q5;

        public override bool IsSupportBaseRover => true;
        public override bool IsSupportCasterTable => false;
    }
}
