#pragma warning disable
#nullable disable

internal interface IAsyncProducer<T0> {
    System.Threading.Tasks.Task<T0> ProduceAsync();
}
