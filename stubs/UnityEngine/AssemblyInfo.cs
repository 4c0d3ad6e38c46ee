// The player (Unity's part: scenes, prefabs, input) and the tests set engine-only data such as sprite sizes.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Player")]
[assembly: InternalsVisibleTo("Tests")]
