using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector
{
    /// <summary>
    /// The pins of one port, each at its index in the group; SetPort gives each the bit of the
    /// port value at that index.
    /// </summary>
    public class PinGroup
    {
        public Dictionary<int, IConnectorPin> Pins { get; } = new Dictionary<int, IConnectorPin>();
    }

    public class PinGroupCollection : Collection<PinGroup>
    {
    }
}
