namespace BusinessLogic
{
    /// <summary>
    /// One entry of NotificationSetting.json: a report sent over WhatsApp every day at TriggerTime ("HH:mm").
    /// </summary>
    public class Notification
    {
        public string DbKey { get; set; }
        public string Authorization { get; set; }
        public string ReportName { get; set; }
        public string FileName { get; set; }
        public string MobileNumber { get; set; }
        public int NoOfDays { get; set; }
        public int IncludeToday { get; set; }
        public string TriggerTime { get; set; }
    }
}
