// Namespaces that src files import but take nothing from.
namespace enums { }
namespace ECore { }
namespace Stores { }
namespace Store { }
namespace InputEvent { }
namespace GameLibrary.Pattern { }
namespace CGBJson { }
namespace BigFloatNumber { }
