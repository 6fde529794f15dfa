/*
 * StaticData container that holds the list of resource definitions.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class ResourcesTypesStatic : StaticData {
        public List<ResourceStatic> _Resourceses { get; set; }
    }
}
