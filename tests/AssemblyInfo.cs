// エンジンの状態は static なので、テストは順に走らせる.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
