namespace Sheriff.Views;

// Names of routes that open the detail pages (AppShell registers them); they are never built.
public class ActivitySummaryPage : ActivityPage { }
public class CallSummaryPage : CallPage { }
public class CardSummaryPage : CardPage { }
public class ContractSummaryPage : ContractPage { }
public class SignaturePage : CaptureSignaturePage { }
