// Namespaces the files import that hold none of the types they use.
namespace SBZipUtil { }
namespace SBControls { }
namespace MorphGlue { }
namespace MorphSkinTypes { }
namespace PriviRex { }
namespace ZalriDor.Glue { }
namespace ZalriDor.MediaUtility { }
namespace ZalriDor.UI.Controls { }
