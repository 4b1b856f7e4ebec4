using System;
using System.Collections.Concurrent;
using System.Threading;
using Symelor.Framework.Toolbox;
using Xunit;

// The watcher is one instance for the whole process; its tests stay in this one class so they run
// one after the other.
public class TimeoutWatcherTests
{
    private readonly ConcurrentDictionary<uint, ManualResetEvent> fired = new ConcurrentDictionary<uint, ManualResetEvent>();
    private readonly ConcurrentDictionary<uint, object> userObjects = new ConcurrentDictionary<uint, object>();
    private LogMessages log = new LogMessages("TimeoutWatcherTests.log");

    public TimeoutWatcherTests()
    {
        // The thread sleeps a whole interval after its first pass, so this comes before InitWatch.
        TimeoutWatcher.Granularity = TimeoutWatcher.eGranularity.Seconds;
    }

    private void OnTimeout(uint number, object userObject)
    {
        userObjects[number] = userObject;
        Fired(number).Set();
    }

    private ManualResetEvent Fired(uint number)
    {
        return fired.GetOrAdd(number, n => new ManualResetEvent(false));
    }

    [Fact]
    public void ExpiredWatchCallsBackAndRemovedOneNever()
    {
        TimeoutWatcher.InitWatch(OnTimeout, ref log);
        TimeoutWatcher.AddWatch(1, 11, "removed");
        TimeoutWatcher.AddWatch(1, 12, "expired");
        Assert.True(TimeoutWatcher.RemoveWatch(11));
        Assert.False(TimeoutWatcher.RemoveWatch(11));

        Assert.True(Fired(12).WaitOne(10000));
        Assert.Equal("expired", userObjects[12]);
        // Watch 11 ended no later than 12, so it would have fired in the same pass.
        Assert.False(Fired(11).WaitOne(0));
        TimeoutWatcher.Dispose();
    }

    [Fact]
    public void HandlerMayAddAndRemoveWatchesAndThrow()
    {
        bool bRemoved = false;
        TimeoutWatcher.InitWatch((number, userObject) =>
        {
            OnTimeout(number, userObject);
            if (number == 31)
            {
                TimeoutWatcher.AddWatch(1, 32, null);
                bRemoved = TimeoutWatcher.RemoveWatch(33);
                throw new InvalidOperationException("handler failed");
            }
        }, ref log);
        TimeoutWatcher.AddWatch(1, 31, null);
        TimeoutWatcher.AddWatch(1, 33, null);

        // 33 ended no later than 32, so it would have fired first.
        Assert.True(Fired(32).WaitOne(10000));
        Assert.True(bRemoved);
        Assert.False(Fired(33).WaitOne(0));
        TimeoutWatcher.Dispose();
    }

    [Fact]
    public void WatchFiresAfterDisposeAndNewInitWatch()
    {
        TimeoutWatcher.InitWatch(OnTimeout, ref log);
        TimeoutWatcher.AddWatch(1, 21, null);
        Assert.True(Fired(21).WaitOne(10000));
        TimeoutWatcher.Dispose();

        TimeoutWatcher.InitWatch(OnTimeout, ref log);
        TimeoutWatcher.AddWatch(1, 22, null);
        Assert.True(Fired(22).WaitOne(10000));
        TimeoutWatcher.Dispose();
    }
}
