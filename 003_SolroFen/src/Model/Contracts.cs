using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

// Data contracts that SolroFen.Web.Service.IModel names. No code of the product reads their
// members, so most are plain contracts.
namespace SolroFen.Model
{
    [DataContract] public class Version { }
    [DataContract] public class Culture { }

    /// <summary>
    /// OpenSession answers with a Session; its ID is the SessionID every other operation takes.
    /// </summary>
    [DataContract]
    public class Session
    {
        [DataMember(Name = "ID")]
        public string ID;
    }

    [Serializable] public class StringList : List<string> { }
    [Serializable] public class IntList : List<int> { }
    [Serializable] public class ObjectList : List<object> { }
    [DataContract] public class NamedValueList { }
    [DataContract] public class ClassnameAttributenameList { }
}

namespace SolroFen.Model.Userdata
{
    [DataContract] public class EntityData { }
    [DataContract] public class EntityListData { }
    [DataContract] public class EntityListRequest { }
}

namespace SolroFen.Model.Filter
{
    [DataContract] public class FilterList { }
    [DataContract] public class SortingList { }
    [DataContract] public class PslFilterList { }
    [DataContract] public class PslControlList { }
    [DataContract] public class PslControlDescriptorList { }
    [DataContract] public class FilterParameterDescriptorList { }
}

namespace SolroFen.Model.Callback
{
    [DataContract] public class ClientCallbackQuery { }
}

namespace SolroFen.Model.Color
{
    [DataContract] public class EntityDisplayColorList { }
}
