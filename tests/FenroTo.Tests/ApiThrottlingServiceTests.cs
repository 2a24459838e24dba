/*
 * Checks ApiThrottlingService through its public calls alone. A key never recorded passes. A
 * recorded key is refused while its interval lasts. An interval set for one key changes only that
 * key. Empty keys and negative intervals throw ArgumentException.
 */
using FenroTo.Services;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace FenroTo.Tests;

public class ApiThrottlingServiceTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so every test starts with a service
    /// that has recorded nothing. The null logger drops what the service logs.
    /// </summary>
    private readonly ApiThrottlingService _throttling = new(NullLogger<ApiThrottlingService>.Instance);

    [Fact]
    public async Task A_key_never_recorded_passes_and_has_no_last_time()
    {
        Assert.True(await _throttling.CanRequestAsync("never"));
        Assert.Null(_throttling.GetLastRequestTime("never"));
    }

    [Fact]
    public async Task The_default_interval_refuses_a_second_request_at_once()
    {
        _throttling.RecordRequest("buoy");

        // The check comes right after the record, so it is refused under any default interval
        // longer than the gap between the two calls.
        Assert.False(await _throttling.CanRequestAsync("buoy"));
        Assert.NotNull(_throttling.GetLastRequestTime("buoy"));
    }

    [Fact]
    public async Task A_custom_interval_of_zero_removes_the_wait_for_its_key_only()
    {
        // Both keys are recorded at the same moment. Only "tower" has the zero interval, so it
        // passes, while "buoy" keeps the default and is refused.
        _throttling.SetMinimumInterval("tower", 0);
        _throttling.RecordRequest("tower");
        _throttling.RecordRequest("buoy");

        Assert.True(await _throttling.CanRequestAsync("tower"));
        Assert.False(await _throttling.CanRequestAsync("buoy"));
    }

    [Fact]
    public async Task An_empty_key_or_a_negative_interval_is_refused()
    {
        await Assert.ThrowsAsync<ArgumentException>(() => _throttling.CanRequestAsync(""));
        Assert.Throws<ArgumentException>(() => _throttling.RecordRequest(""));
        Assert.Throws<ArgumentException>(() => _throttling.SetMinimumInterval("", 5));
        Assert.Throws<ArgumentException>(() => _throttling.SetMinimumInterval("buoy", -1));
        // GetLastRequestTime is the only call here that answers an empty key with null instead of
        // throwing.
        Assert.Null(_throttling.GetLastRequestTime(""));
    }
}
