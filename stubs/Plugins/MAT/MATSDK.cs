// Stand-in for the MAT (mobile app tracking) SDK: it accepts every measurement and does nothing.
namespace MATSDK {
	public static class MATBinding {
		public static void Init(string advertiserId, string conversionKey) {
		}

		public static void SetShouldAutoCollectDeviceLocation(bool shouldAutoCollect) {
		}

		public static void SetDelegate(bool enable) {
		}

		public static void SetDeepLink(string deepLinkUrl) {
		}

		public static void SetUserId(string userId) {
		}

		public static void MeasureSession() {
		}

		public static void MeasureEvent(string eventName) {
		}

		/// <summary>
		/// Nothing is sent here, unlike the MAT SDK, which reports the event and its revenue for
		/// tracking.
		/// </summary>
		public static void MeasureEvent(MATEvent tuneEvent) {
		}
	}

	public class MATEvent {
		public string name;
		public MATItem[] eventItems;
		public double revenue;
		public string currencyCode;
		public string advertiserRefId;

		public MATEvent(string name) {
			this.name = name;
		}
	}

	public class MATItem {
		public string name;
		public double unitPrice;
		public int quantity;
		public double revenue;

		public MATItem(string name) {
			this.name = name;
		}
	}
}
