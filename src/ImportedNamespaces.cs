// Namespaces that files of the first commit import (`using X;`) while no type of this build is declared in them.
// An empty declaration lets those using directives resolve.
namespace Aldelia { }
namespace Common.Helper { }
namespace Events { }
namespace Fx { }
namespace Utility.Client { }
namespace Utility.DataStructures { }
namespace Utility.Debugging { }
namespace Utility.Easing { }
namespace Utility.Input { }
namespace Utility.NavigationDetail { }
namespace Utility.NavigationSystem { }
namespace Utility.Pool { }
