/*
 * Looks up a nickname by serial number through Client and writes it into a label, showing ??? for
 * a non-positive number or a server error.
 */
using UnityEngine;

public class GetNickNameShow : MonoBehaviour {
	public UILabel label_name;
	public string cacheNickName;
	public int cacheSN{
		set;
		get;
	}

	void Awake(){
		// Without an assigned label, the UILabel on this object is used.
		if(label_name==null){
			label_name=GetComponent<UILabel>();		
		}
	}
	
	public void Show(int sn){
		cacheSN=sn;
		if(sn>0){
			Client.ExecuteEx(new GetUserNickNameRequest(cacheSN),delegate(string err,Response response){
				if(string.IsNullOrEmpty(response.error))
				{
					print(response.data);
					cacheNickName=response.data;
					label_name.text=cacheNickName;
					cacheSN=sn;
				}
				else
				{
					label_name.text="???";
				}
			});
		}else{
			label_name.text="???";		
		}
	}
}
