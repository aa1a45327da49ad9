// Stand-ins for namespaces that the game names in usings but calls nothing from: each holds one
// marker so that the using compiles.
namespace EasyMobile { static class NamespaceMarker { } }
namespace RDG { static class NamespaceMarker { } }
namespace RTLTMPro { static class NamespaceMarker { } }
namespace UIExtensions { static class NamespaceMarker { } }
namespace RoboRyanTron.Unite2017.Variables { static class NamespaceMarker { } }
namespace RoboRyanTron.Unite2017.Events { static class NamespaceMarker { } }
namespace Onigiri.InAppPurchasingUtils { static class NamespaceMarker { } }
namespace UnityEngine.Analytics { static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { static class NamespaceMarker { } }
namespace UnityEngine.Serialization { static class NamespaceMarker { } }
