// Stand-in for Unity's UI and EventSystems namespaces: src/ imports them and uses none of their types.
namespace UnityEngine.UI { }
namespace UnityEngine.EventSystems { }
