/*
 * Keeps revive progress for continuing a run. Continue counts a revive and stores the play
 * snapshot and skill-slot list, and the getters hand them back. Wave progress is stored separately
 * through SetWaveData, and Reset returns every field to its default.
 */
using System.Collections.Generic;

public class ContinueData
{
    public struct Play
    {
        public int gold;
        public int score;
        public int stageLevel;

        public Play(int gold, int score, int stageLevel)
        {
            this.gold = gold;
            this.score = score;
            this.stageLevel = stageLevel;
        }
    }
    
    public struct SkillSlot
    {
        public int slotIdx;
        public int skillID;
        public int skillLevel;

        public SkillSlot(int slotIdx, int skillID, int skillLevel)
        {
            this.slotIdx = slotIdx;
            this.skillID = skillID;
            this.skillLevel = skillLevel;
        }
    }

    public struct Wave
    {
        public int count;
        public int idx;
        public int loopCount;

        public Wave(int count, int idx, int loopCount)
        {
            this.count = count;
            this.idx = idx;
            this.loopCount = loopCount;
        }
    }

    
    private int _reviveCount;
    private Play _play;
    private List<SkillSlot> _listSkillSlot;
    private Wave _wave;
    
    public ContinueData()
    {
        // The list is created once here; Reset only clears it.
        _listSkillSlot = new List<SkillSlot>();

        Reset();
    }

    // 초기화 - OK
    public void Reset()
    {
        _reviveCount = 0;
        _play = default(Play);
        _listSkillSlot.Clear();
        _wave = default(Wave);
    }

    // 부활중 여부. - OK
    public bool IsContinuePlay()
    {
        // True once Continue has been called at least once.
        return (_reviveCount > 0);
    }

    // 부활가능 여부. - OK
    public bool IsRevivable()
    {
        // Only a single revive is allowed: this is true only while the count is 0.
        if(_reviveCount < 1) // PlayRuler.MAX_REVIVE_COUNT - OK
            return true;

        return false;
    }



    // 웨이브 데이터를 얻는다.
    public Wave GetWaveData()
    {
        return _wave;
    }

    public void SetWaveData(Wave wave)
    {
        _wave = wave;
    }

    public Play GetPlayData()
    {
        return _play;
    }

    public List<SkillSlot> GetSkillSlotDataList()
    {
        return _listSkillSlot;
    }
    
    // 부활했다.
    public int Continue(Play stage, List<SkillSlot> listSkillSlot)
    {
        // Wave data is left untouched by a revive.
        _reviveCount++;

        _play = stage;
        // Stores the caller's list reference, so a later Reset clears that same list object.
        _listSkillSlot = listSkillSlot;

        return _reviveCount;
    }
}
