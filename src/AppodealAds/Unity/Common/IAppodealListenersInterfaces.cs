/*
 * Declares callback contracts that an ad banner source and a permission requester can call to
 * report events and results.
 */
namespace AppodealAds.Unity.Common
{
	public interface IBannerAdListener {
		void onBannerLoaded();
		void onBannerFailedToLoad();
		void onBannerShown();
		void onBannerClicked();
	}

	public interface IPermissionGrantedListener {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}
