using System.Runtime.CompilerServices;

// I test (tests/Norrimex.Tests) chiamano i lavori interni dei menu, le cui palette WPF non si aprono sotto Mono.
[assembly: InternalsVisibleTo("Norrimex.Tests")]
