using System.Runtime.CompilerServices;

// The data contracts are built from native records through internal constructors: the model
// service, the example that plays it and the tests build them too.
[assembly: InternalsVisibleTo("ModelService")]
[assembly: InternalsVisibleTo("ModelExample")]
[assembly: InternalsVisibleTo("ModelTests")]
