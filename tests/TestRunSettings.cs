// The tests start controller services, gRPC servers and offline endpoints on localhost ports:
// they run one at a time so that no two of them contend for a port.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
