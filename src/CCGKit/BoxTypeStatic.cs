/*
 * Container that holds a list of box types.
 */
using System.Collections.Generic;

namespace CCGKit
{
    public class BoxTypeStatic
    {
        public List<BoxType> _boxTypes;
    }
}
