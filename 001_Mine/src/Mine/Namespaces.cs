// Namespaces of the maker's libraries that some files name in "using" lines but whose types they do not use;
// declared empty so those lines compile.
namespace CoreTech.Logging
{
}

namespace Ducky.Host.SceneManagement
{
}

namespace RenroRio.Utility
{
}
