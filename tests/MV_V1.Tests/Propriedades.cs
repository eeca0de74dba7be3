using Xunit;

// Os testes dividem o banco, o modulo de I/O e a thread de interface: um de cada vez.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
