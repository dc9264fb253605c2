/*
 * Sends a melee deck setting, card ids plus a reward card, to melee_card_setting, serialized to
 * JSON once in the constructor as settingDto.
 */
using LitJson;
using System.Collections.Generic;

class MeleeCardSettingDto
{
    public List<SmartInt> Cards { get; set; }
    public SmartInt Reward { get; set; }
}

class MeleeCardSettingRequest : ApiRequest
{
    private string mSettingDto;
    public MeleeCardSettingRequest(MeleeCardSettingDto dto)
        : base("melee_card_setting")
    {
        mSettingDto = JsonMapper.ToJson(dto);
    }
    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["settingDto"] = mSettingDto;
    }
}
