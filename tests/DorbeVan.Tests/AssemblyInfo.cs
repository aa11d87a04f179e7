using System.Runtime.CompilerServices;
using Xunit;

// The plug-in keeps its session, database link and drawing in statics: one test at a time (the assembly's
// CollectionBehavior(DisableTestParallelization = true) comes with the linked ReMap.Tests/Session.cs).
