using System;

public static class TimeUtil {
    //Unix-epoch milliseconds as a UTC DateTime
    public static DateTime FromUTC(long _milliseconds) {
        return DateTimeOffset.FromUnixTimeMilliseconds(_milliseconds).UtcDateTime;
    }
}
