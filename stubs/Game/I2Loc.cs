// Stand-in for the I2 Localization plugin: three game files name its namespace I2.Loc in a using line but use none
// of its types, so the empty namespace is all they need. It must be declared in the game assembly itself, since an
// empty namespace in a referenced assembly is not visible to the compiler.
namespace I2.Loc
{
}
