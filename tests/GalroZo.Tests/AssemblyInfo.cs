// The tests share the machine's install record and the server's fixed port, so none run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
