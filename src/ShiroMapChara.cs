/*
 * Models one dungeon-map character, either the player or an enemy, with its stats, equipment,
 * skills, grid position and sprite. Each stat is split into a base value, an equipment bonus (w_)
 * and a timed buff (m_), and the get* methods add these together. Each frame, task() counts down
 * buffs, handles regeneration and fills the action gauge, and draw() animates lunges, blinking,
 * walking and the enemy level and bar overlay. move() reserves the target cell in the dungeon's
 * mapC grid, and scrollTask slides the sprite 32 pixels before setPos moves the occupancy entry.
 * Much of the stat, experience and gauge code acts on mc, the character passed to the constructor,
 * not on this instance.
 */
using System;
using UnityEngine;
using ShiroMini;

public class ShiroMapChara
{
	public ShiroMapChara(Graphics g, GameData gd, NewDungeon.VelneroNewDungeon d, ShiroMapChara mc)
	{
		this.g = g;
		this.gd = gd;
		this.d = d;
		// The library reference is taken from the game data so that item, skill and enemy tables
		// are read through gd's instance.
		this.l = gd.l;
		// Field initializers run before this body, so a new character starts with hp 10 and sp 5
		// from the default hpMax and spMax.
		this.hp = this.hpMax;
		this.sp = this.spMax;
		this.mc = mc;
	}

	public int getPower()
	{
		return this.power + this.w_power + this.m_power;
	}

	public int getGard()
	{
		return this.gard + this.w_gard + this.m_gard;
	}

	public int getSerch()
	{
		return this.serch + this.w_serch + this.m_serch;
	}

	public int getGardm()
	{
		return this.gardm + this.w_gardm + this.m_gardm;
	}

	/// <summary>
	/// The P variants leave out the timed buff, so they return base plus equipment only.
	/// </summary>
	public int getPowerP()
	{
		return this.power + this.w_power;
	}

	public int getGardP()
	{
		return this.gard + this.w_gard;
	}

	public int getSerchP()
	{
		return this.serch + this.w_serch;
	}

	public int getGardmP()
	{
		return this.gardm + this.w_gardm;
	}

	/// <summary>
	/// Maps an Item.GE_* group constant to its unbuffed stat. Any other value returns 0.
	/// </summary>
	public int getParaP(int x)
	{
		if (x == Item.GE_POWER)
		{
			return this.getPowerP();
		}
		if (x == Item.GE_GARD)
		{
			return this.getGardP();
		}
		if (x == Item.GE_SERCH)
		{
			return this.getSerchP();
		}
		if (x == Item.GE_GARDM)
		{
			return this.getGardmP();
		}
		return 0;
	}

	/// <summary>
	/// gg selects the stat on mc: 0 HP max, 1 SP max, 2 power, 3 gard, 4 gardm, 5 serch. The cap is
	/// 999 when gd.limit is 0 and 9999 when it is 1; other limit values and negative x leave the
	/// result unclamped, and other gg values change nothing.
	/// </summary>
	public void upPara(int x, int gg)
	{
		switch (gg)
		{
		case 0:
			this.mc.hpMax += x;
			if (this.gd.limit == 0 && this.mc.hpMax > 999)
			{
				this.mc.hpMax = 999;
			}
			if (this.gd.limit == 1 && this.mc.hpMax > 9999)
			{
				this.mc.hpMax = 9999;
			}
			break;
		case 1:
			this.mc.spMax += x;
			if (this.gd.limit == 0 && this.mc.spMax > 999)
			{
				this.mc.spMax = 999;
			}
			if (this.gd.limit == 1 && this.mc.spMax > 9999)
			{
				this.mc.spMax = 9999;
			}
			break;
		case 2:
			this.mc.power += x;
			if (this.gd.limit == 0 && this.mc.power > 999)
			{
				this.mc.power = 999;
			}
			if (this.gd.limit == 1 && this.mc.power > 9999)
			{
				this.mc.power = 9999;
			}
			break;
		case 3:
			this.mc.gard += x;
			if (this.gd.limit == 0 && this.mc.gard > 999)
			{
				this.mc.gard = 999;
			}
			if (this.gd.limit == 1 && this.mc.gard > 9999)
			{
				this.mc.gard = 9999;
			}
			break;
		case 4:
			this.mc.gardm += x;
			if (this.gd.limit == 0 && this.mc.gardm > 999)
			{
				this.mc.gardm = 999;
			}
			if (this.gd.limit == 1 && this.mc.gardm > 9999)
			{
				this.mc.gardm = 9999;
			}
			break;
		case 5:
			this.mc.serch += x;
			if (this.gd.limit == 0 && this.mc.serch > 999)
			{
				this.mc.serch = 999;
			}
			if (this.gd.limit == 1 && this.mc.serch > 9999)
			{
				this.mc.serch = 9999;
			}
			break;
		}
	}

	public void addExp(int x)
	{
		// Experience is only added while mc is under the level cap (99, or 999 when limit is 1).
		// At the cap, x is ignored and expN does not grow.
		if ((this.gd.limit == 0 && this.mc.lv < 99) || (this.gd.limit == 1 && this.mc.lv < 999))
		{
			this.mc.exp += x;
			// exp is the lifetime total and is capped at 99999999. expN is progress toward the
			// next level, and lvUp subtracts from it.
			this.mc.expN += x;
			if (this.mc.exp > 99999999)
			{
				this.mc.exp = 99999999;
			}
			if (x > 0)
			{
				this.lvUp();
			}
		}
	}

	public void damage(int x)
	{
		// hp is floored at 0. A zero or negative x still changes hp, but only a positive x
		// triggers the blink and the reactions below.
		this.hp -= x;
		if (this.hp < 0)
		{
			this.hp = 0;
		}
		if (x > 0)
		{
			this.blink();
			// An enemy hit while its gauge is full (ac == 100) has a 25% chance to set e_counter.
			if (this.type == ShiroMapChara.T_ENEMY && this.ac == 100 && this.tCw.kakuritu(25))
			{
				this.e_counter = true;
			}
			if (this.type == ShiroMapChara.T_PLAYER)
			{
				this.d.faceDamage();
			}
		}
	}

	public void recover(int x)
	{
		this.hp += x;
		if (this.hp > this.hpMax)
		{
			this.hp = this.hpMax;
		}
	}

	public void recoverSp(int x)
	{
		this.sp += x;
		if (this.sp > this.spMax)
		{
			this.sp = this.spMax;
		}
	}

	public void useSp(int x)
	{
		this.sp -= x;
		if (this.sp < 0)
		{
			this.sp = 0;
		}
	}

	/// <summary>
	/// Charges the SP cost of the selected skill. Skill 2 (glove) reads the cost from column 22 of
	/// the equipped glove, ids 10 and above read skill table column 4, and any other id, such as 1
	/// (sword), costs nothing.
	/// </summary>
	public void useSp()
	{
		int cost = 0;
		if (this.skillID == 2)
		{
			cost = this.l.getItem(this.equipGrove, 22);
		}
		else if (this.skillID >= 10)
		{
			cost = this.l.getSkill(this.skillID, 4);
		}
		this.useSp(cost);
	}

	/// <summary>
	/// Uses the same cost rule as useSp() without spending anything, so the two must stay in step.
	/// </summary>
	public bool isUseSp()
	{
		int cost = 0;
		if (this.skillID == 2)
		{
			cost = this.l.getItem(this.equipGrove, 22);
		}
		else if (this.skillID >= 10)
		{
			cost = this.l.getSkill(this.skillID, 4);
		}
		return this.sp >= cost;
	}

	public Item equip(Item it)
	{
		return this.equip(it, 0);
	}

	/// <summary>
	/// Magic goes into equipMagic[slot]. Its bonus is added to w_gardm after the old item's bonus
	/// in that slot is removed, so the three slots add up. Sword, shield and glove replace w_power,
	/// w_gard and w_serch outright.
	/// </summary>
	public Item equip(Item it, int slot)
	{
		Item oldItem = null;
		if (it.group2 == Item.GE_GARDM)
		{
			if (this.equipMagic[slot] != null)
			{
				this.w_gardm -= this.equipMagic[slot].getP();
			}
			this.w_gardm += it.getP();
			oldItem = this.equipMagic[slot];
			this.equipMagic[slot] = new Item(this.gd, it);
		}
		else if (it.group2 == Item.GE_POWER)
		{
			this.w_power = it.getP();
			oldItem = this.equipSword;
			this.equipSword = new Item(this.gd, it);
		}
		else if (it.group2 == Item.GE_GARD)
		{
			this.w_gard = it.getP();
			oldItem = this.equipShield;
			this.equipShield = new Item(this.gd, it);
		}
		else if (it.group2 == Item.GE_SERCH)
		{
			this.w_serch = it.getP();
			oldItem = this.equipGrove;
			this.equipGrove = new Item(this.gd, it);
		}
		// The replaced item is returned as a fresh copy that takes the incoming item's index, so
		// the caller can put it where the new item came from.
		if (oldItem != null)
		{
			oldItem = new Item(this.gd, oldItem);
			oldItem.setIndex(it.index);
		}
		// The skill list is rebuilt after every equip so that skillID and acSpeed match the new
		// gear.
		this.skillUp();
		return oldItem;
	}

	private void skillUp()
	{
		// There are 11 entries: sword, glove, and up to 3 skills from each of the 3 magic slots.
		// Magic skills are deduplicated through magicList.
		int[] skillList = new int[11];
		int skillNum = 0;
		if (this.equipSword != null)
		{
			skillList[skillNum] = 1;
			skillNum++;
		}
		if (this.equipGrove != null)
		{
			skillList[skillNum] = 2;
			skillNum++;
		}
		int[] magicList = new int[9];
		int magicNum = 0;
		// Each magic item gives up to three skill ids, from item columns 20, 21 and 22; a value of
		// 0 means none.
		for (int i = 0; i < this.equipMagic.Length; i++)
		{
			if (this.equipMagic[i] != null)
			{
				for (int j = 0; j < 3; j++)
				{
					int id = this.l.getItem(this.equipMagic[i], 20 + j);
					if (id > 0)
					{
						bool found = false;
						for (int k = 0; k < magicList.Length; k++)
						{
							if (id == magicList[k])
							{
								found = true;
								break;
							}
						}
						if (!found)
						{
							skillList[skillNum] = id;
							skillNum++;
							magicList[magicNum] = id;
							magicNum++;
						}
					}
				}
			}
		}
		// With no sword, glove or magic equipped, skill, skillID and acSpeed keep their old
		// values. Otherwise skillPos is clamped to the new list: for example, position 4 on a
		// 3-entry list becomes 2.
		if (skillNum > 0)
		{
			this.skill = new int[skillNum];
			for (int i = 0; i < this.skill.Length; i++)
			{
				this.skill[i] = skillList[i];
			}
			if (this.skillPos >= this.skill.Length)
			{
				this.skillPos = this.skill.Length - 1;
			}
			this.skillID = this.skill[this.skillPos];
			this.setAGSpeed();
		}
	}

	/// <summary>
	/// Cycles to the next skill and wraps to 0 past the end. skill must already be non-null, which
	/// means skillUp has produced a list.
	/// </summary>
	public void changeSkill()
	{
		this.skillPos++;
		if (this.skillPos >= this.skill.Length)
		{
			this.skillPos = 0;
		}
		this.skillID = this.skill[this.skillPos];
		this.setAGSpeed();
	}

	/// <summary>
	/// Gauge speed comes from column 21 of the sword or glove. For any magic skill it is the
	/// highest column-23 value among the equipped magic items, no matter which item gave the skill.
	/// </summary>
	private void setAGSpeed()
	{
		int id = this.skill[this.skillPos];
		int speed = 0;
		if (id == 1)
		{
			speed = this.l.getItem(this.equipSword, 21);
		}
		else if (id == 2)
		{
			speed = this.l.getItem(this.equipGrove, 21);
		}
		else
		{
			for (int i = 0; i < 3; i++)
			{
				if (this.equipMagic[i] != null)
				{
					int magicSpeed = this.l.getItem(this.equipMagic[i], 23);
					if (magicSpeed > speed)
					{
						speed = magicSpeed;
					}
				}
			}
		}
		this.acSpeed = speed;
	}

	/// <summary>
	/// Reads skill columns 10 to 13 as percentages. The first three make buffs from the base stat
	/// only, lasting 1200 frames; for example, power 50 with per 20 gives m_power 10. Column 13
	/// sets the gauge speed multiplier used by actionGauge.
	/// </summary>
	public void helpMagic(int id)
	{
		int time = 1200;
		for (int i = 0; i < 4; i++)
		{
			int per = this.l.getSkill(id, 10 + i);
			if (per > 0)
			{
				if (i == 0)
				{
					this.m_power = this.power * per / 100;
					this.m_powerTime = time;
				}
				else if (i == 1)
				{
					this.m_gard = this.gard * per / 100;
					this.m_gardTime = time;
				}
				else if (i == 2)
				{
					this.m_gardm = this.gardm * per / 100;
					this.m_gardmTime = time;
				}
				else if (i == 3)
				{
					this.m_acSpeedTime = 1200;
					this.m_acSpeed = per;
				}
			}
		}
	}

	public void task()
	{
		// The order each frame is buff countdown, then regeneration, then gauge fill. The player's
		// speed-buff timer counts down only while the map is not paused.
		this.magicTime();
		this.autoRecover();
		this.actionGauge();
		if (mc.type == ShiroMapChara.T_PLAYER && !NewDungeon.Map.IsAllStop() && mc.m_acSpeedTime > 0)
		{
			this.mc.m_acSpeedTime -= Etc.getFrameIncrement();
		}
		// fc wraps to 0 after 1000. draw() uses it for walk timing and balloon flashing.
		this.fc++;
		if (this.fc > 1000)
		{
			this.fc = 0;
		}
	}

	public void draw()
	{
		// Draws only inside the 11x11 tile window that starts at the camera. A player with hp
		// below 1 is not drawn.
		if (this.mapX >= this.d.cameraX && this.mapX < this.d.cameraX + 11 && this.mapY >= this.d.cameraY && this.mapY < this.d.cameraY + 11)
		{
			if (this.type == ShiroMapChara.T_PLAYER && this.hp < 1)
			{
				return;
			}
			int offX = 0;
			int offY = 0;
			int drawX;
			int drawY;
			string lvText;
			// Attack lunge toward the facing direction. With action_c 1 the offset is 2 px and
			// with 4 it is 12 px. From 6 on the action ends, and action_end is raised for
			// actionEnd() to consume.
			if (this.on_action_attack)
			{
				if (this.action_c < 3)
				{
					offX = this.mukiX[this.muki] * this.action_c * 2;
					offY = this.mukiY[this.muki] * this.action_c * 2;
				}
				else if (this.action_c < 6)
				{
					offX = this.mukiX[this.muki] * (20 - this.action_c * 2);
					offY = this.mukiY[this.muki] * (20 - this.action_c * 2);
				}
				else
				{
					this.action_end = true;
					this.on_action_attack = false;
					this.action_c = -1;
				}
				this.action_c += Etc.getFrameIncrement();
			}
			// The magic action uses the same timing as the attack but moves the sprite upward
			// only.
			if (this.on_action_magic)
			{
				if (this.action_c < 3)
				{
					offY = -1 * this.action_c * 2;
				}
				else if (this.action_c < 6)
				{
					offY = -1 * (20 - this.action_c * 2);
				}
				else
				{
					this.action_end = true;
					this.on_action_magic = false;
					this.action_c = -1;
				}
				this.action_c += Etc.getFrameIncrement();
			}
			// blink() sets on_blink to 1. The counter then climbs to 20 and resets, and the sprite
			// is skipped on odd values so that it flickers.
			if (this.on_blink > 0)
			{
				this.on_blink += Etc.getFrameIncrement();
				if (this.on_blink > 20)
				{
					this.on_blink = 0;
				}
			}
			int[] walkCycle = new int[]
			{
				0,
				1,
				2,
				1
			};
			// anime advances every 5 frames through walkCycle 0,1,2,1. A player who has not moved
			// recently (animeStopC 0) is held on the middle frame.
			if (this.fc % 5 == 0)
			{
				this.anime++;
			}
			if (this.anime == 4)
			{
				this.anime = 0;
			}
			if (this.type == ShiroMapChara.T_PLAYER && this.animeStopC == 0)
			{
				this.anime = 1;
			}
			drawX = this.getScreenX() + (int)this.scrollX + (int)this.d.scrollX + offX;
			drawY = this.getScreenY() + (int)this.scrollY + (int)this.d.scrollY + offY;
			if (this.on_blink == 0 || this.on_blink % 2 == 0)
			{
				// The sheet has three columns, so one cell is a third of the image width. A non-32
				// cell is drawn from a 32-pixel source grid scaled to that size, and shifting by
				// 16 - size/2 and 32 - size keeps it centred on the tile's bottom edge.
				this.draw_c_size = this.img_width / 3;
				this.draw_c_shiftX = 16 - this.draw_c_size / 2;
				this.draw_c_shiftY = 32 - this.draw_c_size;
				// Directions 0 to 2 use their own sprite rows. Direction 3 reuses row 1, drawn
				// mirrored with flipX.
				if (this.muki < 3)
				{
					if (this.draw_c_size == 32)
					{
						this.tDd.drawImage(this.g, this.img, drawX + this.draw_c_shiftX, drawY + this.draw_c_shiftY, walkCycle[this.anime] * this.draw_c_size, this.muki * this.draw_c_size, this.draw_c_size, this.draw_c_size);
					}
					else
					{
						this.tDd.drawScaledImage(this.g, this.img, drawX + this.draw_c_shiftX, drawY + this.draw_c_shiftY, this.draw_c_size, this.draw_c_size, walkCycle[this.anime] * 32, this.muki * 32, 32, 32);
					}
				}
				else
				{
					this.tDd.flipX(this.g);
					if (this.draw_c_size == 32)
					{
						this.tDd.drawImage(this.g, this.img, drawX + this.draw_c_shiftX, drawY + this.draw_c_shiftY, walkCycle[this.anime] * this.draw_c_size, this.draw_c_size, this.draw_c_size, this.draw_c_size);
					}
					else
					{
						this.tDd.drawScaledImage(this.g, this.img, drawX + this.draw_c_shiftX, drawY + this.draw_c_shiftY, this.draw_c_size, this.draw_c_size, walkCycle[this.anime] * 32, 32, 32, 32);
					}
					this.tDd.flipReset(this.g);
				}
			}
			if (this.type == ShiroMapChara.T_ENEMY)
			{
				lvText = string.Empty + this.lv;
				// The level label is centred over the sprite using the label image width plus 6 px
				// per digit, and it is lifted by any height above 32 in a larger sprite cell.
				drawX = this.getScreenXC() + (int)this.scrollX + (int)this.d.scrollX + offX - (this.img_eLv[0].getWidth() + lvText.Length * 6) / 2;
				drawY = this.getScreenY() + (int)this.scrollY + (int)this.d.scrollY + offY - 4 - 6 - (this.img_height / 3 - 32);
				this.tDd.drawImage(this.g, this.img_eLv[0], drawX, drawY + 1);
				this.tDd.drawImageNum(this.g, this.img_eLv[2], this.lv, drawX + 8, drawY);
				drawX = this.getScreenXC() + (int)this.scrollX + (int)this.d.scrollX + offX - this.img_eLv[1].getWidth() / 2;
				this.tDd.drawImage(this.g, this.img_eLv[1], drawX, drawY + 7);
				this.tDd.setColor(this.g, 0, 255, 0);
				if (this.hp > 0)
				{
					// The HP bar is 16 px wide at full health. For example, hp 30 of hpMax 120
					// gives 25%, which is 4 px. The red bar below it shows the action gauge on the
					// same scale.
					this.tDd.fillRect(this.g, drawX + 1, drawY + 7 + 1, 16 * (this.hp * 100 / this.hpMax) / 100, 2);
				}
				this.tDd.setColor(this.g, 255, 0, 0);
				this.tDd.fillRect(this.g, drawX + 1, drawY + 7 + 1 + 1 + 1, 16 * this.ac / 100, 2);
			}
			// huki_c starts at 40 from hukidashi. While it is 15 or more, the balloon switches
			// between frames every 4 fc ticks, and below 15 it holds frame 0. huki_m picks the
			// 14-pixel-wide column.
			if (this.huki_c > 0)
			{
				int frame;
				if (this.huki_c < 15)
				{
					frame = 0;
				}
				else if (this.fc % 8 < 4)
				{
					frame = 0;
				}
				else
				{
					frame = 1;
				}
				drawX = this.getScreenXC() + (int)this.scrollX + (int)this.d.scrollX + offX - 7;
				drawY = this.getScreenY() + (int)this.scrollY + (int)this.d.scrollY + offY - 7;
				this.tDd.drawImage(this.g, this.img_huki, drawX, drawY, 14 * this.huki_m, 13 * frame, 14, 13);
				this.huki_c -= Etc.getFrameIncrement();
			}
		}
	}

	public void setImgHukidashi(Image img)
	{
		this.img_huki = img;
	}

	/// <summary>
	/// Clears this character's old cell in the mapC occupancy grid and writes its index into the
	/// new one, so at most one index stays in each cell.
	/// </summary>
	public void setPos(int x, int y)
	{
		this.d.mapC[this.mapX][this.mapY] = 0;
		this.mapX = x;
		this.mapY = y;
		this.d.mapC[this.mapX][this.mapY] = this.index;
	}

	public void setPos(int[] x)
	{
		this.setPos(x[0], x[1]);
	}

	public void changeMuki(int x)
	{
		this.muki = x;
	}

	/// <summary>
	/// Steps only onto a tile whose map value is above 1 and whose mapC cell is empty. The target
	/// cell is reserved at once, so other characters cannot enter it while the slide runs. It
	/// returns false, with the facing still updated, when blocked.
	/// </summary>
	public bool move(int x)
	{
		this.muki = x;
		if (this.d.map[this.mapX + this.mukiX[this.muki]][this.mapY + this.mukiY[this.muki]] > 1 && this.d.mapC[this.mapX + this.mukiX[this.muki]][this.mapY + this.mukiY[this.muki]] == 0)
		{
			this.d.mapC[this.mapX + this.mukiX[this.muki]][this.mapY + this.mukiY[this.muki]] = this.index;
			this.on_scroll = true;
			// For the player, the dungeon is told to scroll the view in the same direction and to
			// block new input.
			if (this.type == ShiroMapChara.T_PLAYER)
			{
				this.d.noMove = true;
				this.d.scroll = true;
				this.d.scrollMuki = this.muki;
			}
			return true;
		}
		return false;
	}

	public void makeP()
	{
		this.img = this.tDd.load_image("img/dangeon/c1.gif");
		this.img_width = this.img.getWidth();
		this.img_height = this.img.getHeight();
		if (LanguageData.IsJapanese())
		{
			this.name = "シロ";
		}
		else
		{
			this.name = Localize.GetLocalize("シロ");
		}
	}

	public void makeE(int id)
	{
		this.type = ShiroMapChara.T_ENEMY;
		float size = 1f;
		// The boss is scaled 3x on floor 300, 2x on other floors that are multiples of 100, and
		// 1.5x elsewhere.
		if (id == this.d.boss)
		{
			this.boss = true;
			if (this.gd.dangeonF == 300)
			{
				size = 3f;
			}
			else if (this.gd.dangeonF % 100 == 0)
			{
				size = 2f;
			}
			else
			{
				size = 1.5f;
			}
		}
		this.bosssize = size;
		this.e_id = id;
		this.e_ai = this.l.getEnemy(this.e_id, 18);
		this.imgID = this.l.getEnemy(this.e_id, 24);
		this.lv = this.gd.getEnemyLv(this.e_id);
		this.name = this.l.getEnemyS(this.e_id, 1);
		int bParaF = this.gd.getBParaF(this.gd.dangeonF);
		// Attack is the floor's base value, plus that value divided by enemy column 9, plus the
		// floor's equipment power. Column 9 must be non-zero.
		this.power = bParaF + bParaF / this.l.getEnemy(this.e_id, 9) + this.gd.getBParaFEquipPower(this.gd.dangeonF);
		int[] gardPer = new int[]
		{
			0,
			10,
			20,
			30,
			40,
			60,
			80,
			100,
			150,
			200,
			1000
		};
		// Enemy columns 10 and 11 index gardPer, 0 to 10. For example, base 100 with index 3 gives
		// gard 30.
		this.gard = bParaF * gardPer[this.l.getEnemy(this.e_id, 10)] / 100;
		this.gardm = bParaF * gardPer[this.l.getEnemy(this.e_id, 11)] / 100;
		// HP depends on the defence tier. For indexes below 7 it is (base - gard) times column 7;
		// for example, base 100 and index 3 give 70 x col7. For indexes 7 to 9 it is (gard -
		// base/2) times column 7, so index 8 gives 100 x col7. Index 10 uses column 7 as a fixed
		// HP.
		if (this.l.getEnemy(this.e_id, 10) < 7)
		{
			this.hpMax = (bParaF - this.gard) * this.l.getEnemy(this.e_id, 7);
		}
		else if (this.l.getEnemy(this.e_id, 10) < 10)
		{
			this.hpMax = (this.gard - bParaF + bParaF * 50 / 100) * this.l.getEnemy(this.e_id, 7);
		}
		else
		{
			this.hpMax = this.l.getEnemy(this.e_id, 7);
		}
		this.hp = this.hpMax;
		int skillSp = 0;
		if (this.l.getEnemy(this.e_id, 12) > 0)
		{
			skillSp += this.l.getSkill(this.l.getEnemy(this.e_id, 12), 4);
		}
		if (this.l.getEnemy(this.e_id, 13) > 0)
		{
			skillSp += this.l.getSkill(this.l.getEnemy(this.e_id, 13), 4);
		}
		// Max SP is the combined cost of the enemy's two skills times column 8.
		this.spMax = skillSp * this.l.getEnemy(this.e_id, 8);
		this.sp = this.spMax;
		this.acLv = this.l.getEnemy(this.e_id, 26);
		this.acSpeed = this.l.getEnemy(this.e_id, 25);
		this.e_speed = this.l.getEnemy(this.e_id, 27);
		int[] stepFrames = new int[]
		{
			8,
			16,
			12,
			6,
			4
		};
		// e_speed indexes stepFrames, the number of frames per tile. Index 0 gives 4 px per frame,
		// so 8 frames per tile, and index 4 gives 8 px per frame.
		this.walkSpeed = 32 / stepFrames[this.e_speed];
		// AI type sets the movement style (0 random, 1 chase, 2 see moveE) and the attack style.
		// Any other value leaves both at 0.
		if (this.e_ai == 0)
		{
			this.e_move = 0;
			this.e_attack = 0;
		}
		else if (this.e_ai == 1)
		{
			this.e_move = 1;
			this.e_attack = 1;
		}
		else if (this.e_ai == 2)
		{
			this.e_move = 1;
			this.e_attack = 2;
		}
		else if (this.e_ai == 3)
		{
			this.e_move = 2;
			this.e_attack = 1;
		}
	}

	public void setIndex(int x)
	{
		this.index = x;
	}

	public void setG(Graphics g)
	{
		this.g = g;
	}

	public void setD(NewDungeon.VelneroNewDungeon d)
	{
		this.d = d;
	}

	public int getScreenX()
	{
		// The 11x11 view starts 56 px off-screen. For example, mapX two tiles right of cameraX
		// gives -56 + 64 = 8.
		return -56 + (this.mapX - this.d.cameraX) * 32;
	}

	public int getScreenY()
	{
		return -56 + (this.mapY - this.d.cameraY) * 32;
	}

	public int[] getScreen()
	{
		return new int[]
		{
			this.getScreenX(),
			this.getScreenY()
		};
	}

	public int[] getScreenC()
	{
		return new int[]
		{
			this.getScreenX() + 16,
			this.getScreenY() + 16
		};
	}

	public int getScreenXC()
	{
		return -56 + (this.mapX - this.d.cameraX) * 32 + 16;
	}

	public int getScreenYB()
	{
		return -56 + (this.mapY - this.d.cameraY) * 32 + 32;
	}

	public void actionAttack()
	{
		this.on_action_attack = true;
		this.action_c = 0;
	}

	public void actionMagic()
	{
		this.on_action_magic = true;
		this.action_c = 0;
	}

	public bool actionEnd()
	{
		if (this.action_end)
		{
			this.action_end = false;
			return true;
		}
		return false;
	}

	public void blink()
	{
		this.on_blink = 1;
	}

	/// <summary>
	/// Uses one stored action charge and empties the gauge, so actionGauge starts refilling it. It
	/// returns false when no charge is stored.
	/// </summary>
	public bool useAG()
	{
		if (this.acNum > 0)
		{
			this.ac = 0;
			this.acNum--;
			return true;
		}
		return false;
	}

	public bool isUseAG()
	{
		return this.acNum > 0;
	}

	private void moveComp()
	{
	}

	/// <summary>
	/// Each finished step of the player uses up one turn of the lamp and poison counters.
	/// </summary>
	public void moveCompPlayer()
	{
		if (this.type == ShiroMapChara.T_PLAYER)
		{
			if (this.gd.lamp > 0)
			{
				this.gd.lamp--;
			}
			if (this.gd.poison > 0)
			{
				this.gd.poison--;
			}
		}
	}

	private void moveCompEnemy()
	{
		if (this.type == ShiroMapChara.T_ENEMY)
		{
		}
	}

	private void moveE()
	{
		// Enemies do not pick a new step while the dungeon is stopped or while they are still
		// sliding from the last one.
		if (this.type != ShiroMapChara.T_PLAYER && !this.d.stop && !this.on_scroll)
		{
			if (this.e_move == 0)
			{
				if (this.tCw.random(10) == 0)
				{
					this.move(this.tCw.random(4));
				}
			}
			else if (this.e_move == 1)
			{
				// Chasing, 35% of ticks: half the time it closes the x gap first, otherwise the y
				// gap, using directions 3 (+x), 1 (-x), 0 (+y) and 2 (-y). Before noticing the
				// player it wanders with a 1 in 10 chance per tick.
				if (this.e_notice)
				{
					if (this.tCw.kakuritu(35))
					{
						int dx = this.gd.p.mapX - this.mapX;
						int dy = this.gd.p.mapY - this.mapY;
						if (this.tCw.kakuritu(50))
						{
							if (dx != 0)
							{
								if (dx > 0)
								{
									this.move(3);
								}
								else if (dx < 0)
								{
									this.move(1);
								}
							}
							else if (dy > 0)
							{
								this.move(0);
							}
							else if (dy < 0)
							{
								this.move(2);
							}
						}
						else if (dy != 0)
						{
							if (dy > 0)
							{
								this.move(0);
							}
							else if (dy < 0)
							{
								this.move(2);
							}
						}
						else if (dx > 0)
						{
							this.move(3);
						}
						else if (dx < 0)
						{
							this.move(1);
						}
					}
				}
				else if (this.tCw.random(10) == 0)
				{
					this.move(this.tCw.random(4));
				}
			}
			else if (this.e_move == 2)
			{
				// For style 2, each choice is the opposite of the chase directions. When player dx
				// > 0 it picks 1, which is -x, and it picks a random side when aligned on that
				// axis.
				if (this.e_notice)
				{
					int dx = this.gd.p.mapX - this.mapX;
					int dy = this.gd.p.mapY - this.mapY;
					if (this.tCw.kakuritu(50))
					{
						if (dx > 0)
						{
							this.move(1);
						}
						else if (dx < 0)
						{
							this.move(3);
						}
						else if (this.tCw.kakuritu(50))
						{
							this.move(1);
						}
						else
						{
							this.move(3);
						}
					}
					else if (dy > 0)
					{
						this.move(2);
					}
					else if (dy < 0)
					{
						this.move(0);
					}
					else if (this.tCw.kakuritu(50))
					{
						this.move(2);
					}
					else
					{
						this.move(0);
					}
				}
				else if (this.tCw.random(10) == 0)
				{
					this.move(this.tCw.random(4));
				}
			}
		}
	}

	private void attackE()
	{
	}

	private int attackPlayer()
	{
		return -1;
	}

	private void scrollTask()
	{
		if (this.on_scroll)
		{
			// animeStopC is held at 5 while moving and counts down afterwards, so the walk
			// animation keeps running briefly after a step.
			this.animeStopC = 5;
			// The sprite offset grows by walkSpeed times the frame step in the facing direction.
			// Once either axis reaches 32 px, the grid position is committed and the offset is
			// reset.
			this.scrollX += this.mukiX[this.muki] * (this.walkSpeed * Etc.getFrameIncrementF());
			this.scrollY += this.mukiY[this.muki] * (this.walkSpeed * Etc.getFrameIncrementF());
			if (this.tCw.abs((int)this.scrollX) >= 32 || this.tCw.abs((int)this.scrollY) >= 32)
			{
				this.setPos(this.mapX + this.mukiX[this.muki], this.mapY + this.mukiY[this.muki]);
				this.on_scroll = false;
				this.scrollX = 0f;
				this.scrollY = 0f;
				this.moveComp();
				this.moveCompPlayer();
				this.moveCompEnemy();
			}
		}
		else if (this.animeStopC > 0)
		{
			this.animeStopC -= Etc.getFrameIncrement();
		}
	}

	public void hukidashi(int mode)
	{
		this.huki_c = 40;
		this.huki_m = mode;
	}

	private void dead()
	{
	}

	public bool lvUp()
	{
		bool result = false;
		// Repeats so that one large experience gain can raise several levels. Each pass stops at
		// the cap or when expN cannot pay for the next level.
		for (;;)
		{
			int expNext = this.l.getExpNext(this.mc.lv);
			if ((this.gd.limit != 0 || this.mc.lv >= 99) && (this.gd.limit != 1 || this.mc.lv >= 999))
			{
				break;
			}
			if (this.mc.expN < expNext)
			{
				break;
			}
			result = true;
			this.mc.expN -= expNext;
			NewDungeon.Map.AddMesWindow(Localize.GetLocalize("レベルが上がった！"));
			string[] paraName = new string[]
			{
				"HP",
				"SP",
				"力",
				"守",
				"魔",
				"探"
			};
			string mes = string.Empty;
			this.mc.lv++;
			// Stat gains use the same random rule as lvUp(int) below.
			for (int i = 0; i < paraName.Length; i++)
			{
				// Each stat gains 3..6, and every stat except index 3 has a 5% chance of 10..14
				// more. The paraName order must match upPara's cases: 0 HP max, 1 SP max, 2 power, 3
				// gard, 4 gardm, 5 serch.
				int gain = this.tCw.random(4) + 3;
				if (i != 3 && this.tCw.kakuritu(5))
				{
					gain += this.tCw.random(5) + 10;
				}
				this.upPara(gain, i);
				mes += Localize.GetLocalize(paraName[i]) + "+" + gain + " ";
			}
			// An extra action charge slot is gained each time the new level is a multiple of 50.
			if (this.mc.lv % 50 == 0)
			{
				this.mc.acLv++;
			}
			NewDungeon.Map.AddMesWindow(mes);
			// Each level gained fully restores mc's HP and SP, which are clamped by recover and
			// recoverSp.
			this.mc.recover(9999);
			this.mc.recoverSp(9999);
		}
		// The sound, happy face and effect on the "PlayerChara" GameObject play once after the
		// loop, however many levels were gained.
		if (result)
		{
			NewDungeon.Map.SE(NewDungeon.Map.PATH_SHIRO_SOUND_SE + "lvup");
			NewDungeon.Map.SetFaceThenReturn(NewDungeon.UI.PlayerPara.Face.HAPPY);
			UnityEngine.GameObject.Find("PlayerChara").GetComponent<NewDungeon.Chara>().EfLvup();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Raises this instance's own lv up to x times, stopping at the cap. Stat gains go through
	/// upPara, which writes to mc. The lv % 50 check is made before the increment. The character is
	/// fully healed once at the end.
	/// </summary>
	public void lvUp(int x)
	{
		for (int i = 0; i < x; i++)
		{
			if ((this.gd.limit != 0 || this.lv >= 99) && (this.gd.limit != 1 || this.lv >= 999))
			{
				break;
			}
			for (int j = 0; j < 6; j++)
			{
				int gain = this.tCw.random(4) + 3;
				if (j != 3 && this.tCw.kakuritu(5))
				{
					gain += this.tCw.random(5) + 10;
				}
				this.upPara(gain, j);
			}
			if (this.lv % 50 == 0)
			{
				this.acLv++;
			}
			this.lv++;
		}
		this.recover(9999);
		this.recoverSp(9999);
	}

	public void checkItem(int mapX, int mapY)
	{
	}

	/// <summary>
	/// Items are copied before being added to the bag. The pickup is removed from the map, from the
	/// scene and from d.mapItem only if addItem succeeds; otherwise it stays, and a bag-full
	/// message is shown.
	/// </summary>
	public void checkItem(int mapX, int mapY, NewDungeon.Chara c)
	{
		if (NewDungeon.Map.IsMapItemExist(mapX, mapY))
		{
			ShiroMapItem mapItem = NewDungeon.Map.GetMapItem(mapX, mapY);
			if (mapItem.type == MapItem.T_ITEM)
			{
				Item item = new Item(this.gd, mapItem.item);
				string lvText = string.Empty;
				lvText = "Lv" + item.lv;
				NewDungeon.Map.AddMesWindow(this.l.getItemS(item, 1) + lvText + Localize.GetLocalize("を入手！"));
				if (this.gd.addItem(item))
				{
					NewDungeon.Map.RemoveMapItem(mapItem, mapX, mapY);
					UnityEngine.Object.Destroy(mapItem.mapObject.gameObject);
					this.d.mapItem[mapItem.index] = null;
					NewDungeon.Map.SetFaceThenReturn(NewDungeon.UI.PlayerPara.Face.HAPPY);
					c.Balloon(NewDungeon.Chara.BalloonType.Note);
					NewDungeon.Map.SE(NewDungeon.Map.PATH_SOUND_SE + "Get");
					NewDungeon.VelneroNewDungeon.CheckWhenGetItem();
					NewDungeon.Map.RemoveNaviObject(mapX, mapY);
				}
				else
				{
					NewDungeon.Map.AddMesWindow(Localize.GetLocalize("しかし鞄がいっぱいだ！"));
				}
			}
		}
	}

	public void actionGauge()
	{
		// Fills only while the game is not paused, the gauge is below 100 and fewer than acLv
		// charges are stored.
		if (!NewDungeon.Map.IsAllStop() && this.mc.ac < 100 && this.mc.acNum < this.mc.acLv)
		{
			int per = 1;
			if (this.mc.m_acSpeedTime > 0 && this.mc.m_acSpeed > 0)
			{
				per = this.mc.m_acSpeed;
			}
			if (per == 0)
			{
				per = 1;
			}
			// A speed buff percentage scales the gain with a minimum of 1. For example, acSpeed 3,
			// per 150 and a step of 1 give 4. Without a buff, the gain is acSpeed times the frame
			// step.
			if (per > 1)
			{
				this.actionGauge_i = this.mc.acSpeed * per * Etc.getFrameIncrement() / 100;
				if (this.actionGauge_i < 1)
				{
					this.actionGauge_i = 1;
				}
				this.mc.ac += this.actionGauge_i;
			}
			else
			{
				this.mc.ac += this.mc.acSpeed * Etc.getFrameIncrement();
			}
			if (this.mc.ac >= 100)
			{
				this.mc.ac = 100;
				this.mc.acNum++;
				if (this.type == ShiroMapChara.T_PLAYER)
				{
					NewDungeon.Map.SE(NewDungeon.Map.PATH_SHIRO_SOUND_SE + "ag");
				}
				// A full gauge stores a charge. It goes back to 0 only if another charge can still
				// be held; otherwise it stays at 100 and filling stops until useAG.
				if (this.mc.acNum < this.mc.acLv)
				{
					this.mc.ac = 0;
				}
			}
		}
	}

	private void magicTime()
	{
		// Each buff counts down only while the game is not paused, and its bonus is cleared when
		// its timer reaches 0.
		if (!NewDungeon.Map.IsAllStop())
		{
			if (this.mc.m_powerTime > 0)
			{
				this.mc.m_powerTime -= Etc.getFrameIncrement();
				if (this.mc.m_powerTime == 0)
				{
					this.mc.m_power = 0;
				}
			}
			if (this.mc.m_gardTime > 0)
			{
				this.mc.m_gardTime -= Etc.getFrameIncrement();
				if (this.mc.m_gardTime == 0)
				{
					this.mc.m_gard = 0;
				}
			}
			if (this.mc.m_gardmTime > 0)
			{
				this.mc.m_gardmTime -= Etc.getFrameIncrement();
				if (this.mc.m_gardmTime == 0)
				{
					this.mc.m_gardm = 0;
				}
			}
			if (this.mc.m_serchTime > 0)
			{
				this.mc.m_serchTime -= Etc.getFrameIncrement();
				if (this.mc.m_serchTime == 0)
				{
					this.mc.m_serch = 0;
				}
			}
		}
	}

	public void poison(int mapX, int mapY)
	{
	}

	public void poison(int mapX, int mapY, NewDungeon.Chara c)
	{
		// Poison damage is 10% of the floor's base value, at least 1, and is reduced by a
		// percentage from shield column 25 plus gd.poisonP while gd.poison is active. For example,
		// base 80 gives 8, and 25% resistance gives 6. A total resistance of 100 or more means no
		// damage.
		int dmg = this.gd.getBParaF(this.gd.dangeonF) * 10 / 100;
		int resist = 0;
		if (dmg == 0)
		{
			dmg = 1;
		}
		int shieldResist = 0;
		if (this.mc.type == ShiroMapChara.T_PLAYER && this.mc.equipShield != null)
		{
			shieldResist = this.l.getItem(this.mc.equipShield, 25);
		}
		resist += shieldResist;
		if (this.gd.poison > 0 && this.gd.poisonP > 0)
		{
			resist += this.gd.poisonP;
		}
		dmg = dmg * (100 - resist) / 100;
		if (dmg <= 0)
		{
			dmg = 0;
		}
		if (dmg > 0)
		{
			c.Damage(dmg);
		}
	}

	private void checkObject()
	{
		// Index 0 is skipped. Standing on a stairs item records its cell in d.stepsPos, and an orb
		// on the cell ends the scan.
		for (int i = 1; i < this.d.mapItem.Length; i++)
		{
			if (this.d.mapItem[i] != null)
			{
				if (this.d.mapItem[i].type == MapItem.T_STEPS)
				{
					if (this.d.mapItem[i].mapX == this.mapX && this.d.mapItem[i].mapY == this.mapY)
					{
						this.d.stepsPos[0] = this.mapX;
						this.d.stepsPos[1] = this.mapY;
						break;
					}
				}
				else if (this.d.mapItem[i].type == MapItem.T_ORB && this.d.mapItem[i].mapX == this.mapX && this.d.mapItem[i].mapY == this.mapY)
				{
					break;
				}
			}
		}
	}

	private void autoRecover()
	{
		if (!NewDungeon.Map.IsAllStop() && this.mc.type == ShiroMapChara.T_PLAYER)
		{
			this.autoRecover_c += Etc.getFrameIncrement();
			// Every 400 frame units, HP regen percentages from sword column 25 and shield column
			// 23 and SP percentages from sword column 26 and shield column 24 are added up.
			if (this.autoRecover_c >= 400)
			{
				this.autoRecover_c = 0;
				int heal = 0;
				int hpPer = 0;
				int spPer = 0;
				if (this.mc.equipSword != null)
				{
					if (this.l.getItem(this.mc.equipSword, 25) > 0)
					{
						hpPer += this.l.getItem(this.mc.equipSword, 25);
					}
					if (this.l.getItem(this.mc.equipSword, 26) > 0)
					{
						spPer += this.l.getItem(this.mc.equipSword, 26);
					}
				}
				if (this.mc.equipShield != null)
				{
					if (this.l.getItem(this.mc.equipShield, 23) > 0)
					{
						hpPer += this.l.getItem(this.mc.equipShield, 23);
					}
					if (this.l.getItem(this.mc.equipShield, 24) > 0)
					{
						spPer += this.l.getItem(this.mc.equipShield, 24);
					}
				}
				if (this.hp < this.hpMax && hpPer > 0)
				{
					// Heals a percentage of mc's max, at least 1. For example, hpMax 200 at 3%
					// gives 6. Healing goes through chara, not directly to hp.
					heal = this.mc.hpMax * hpPer / 100;
					if (heal < 1)
					{
						heal = 1;
					}
					this.chara.Recover(heal);
					NewDungeon.Map.AddMesWindow(Localize.GetLocalize("HPが") + heal + Localize.GetLocalize("回復した！"));
				}
				if (this.sp < this.spMax && spPer > 0)
				{
					heal = this.mc.spMax * spPer / 100;
					if (heal < 1)
					{
						heal = 1;
					}
					this.chara.RecoverSP(heal);
					NewDungeon.Map.AddMesWindow(Localize.GetLocalize("SPが") + heal + Localize.GetLocalize("回復した！"));
				}
			}
		}
	}

	private void checkEncount()
	{
		if (this.type == ShiroMapChara.T_ENEMY)
		{
			// The check area is the camera view with a 2-tile margin, so tiles cameraX+2 through
			// cameraX+8.
			if (this.mapX >= this.d.cameraX + 2 && this.mapX < this.d.cameraX + 11 - 2 && this.mapY >= this.d.cameraY + 2 && this.mapY < this.d.cameraY + 11 - 2)
			{
				// The first time an enemy enters that area it notices the player and bumps
				// gd.encount. The meeting message appears only once per enemy, because of
				// encountComp.
				if (!this.encount)
				{
					this.e_notice = true;
					string prefix = string.Empty;
					if (this.d.boss > 0 && this.d.boss == this.e_id)
					{
						prefix = Localize.GetLocalize("ボス");
					}
					if (!this.encountComp)
					{
						this.d.mes(prefix + this.name + Localize.GetLocalize("に遭遇！"));
					}
					this.encountComp = true;
					this.gd.encount++;
				}
				this.encount = true;
			}
			else
			{
				this.offEncount();
			}
		}
	}

	private void offEncount()
	{
		// Leaving the area decrements gd.encount only if entry counted it, so gd.encount tracks
		// the enemies currently inside.
		if (this.encount)
		{
			this.e_notice = false;
			this.gd.encount--;
		}
		this.encount = false;
	}

	/// <summary>
	/// The character whose stats, experience, gauge and buffs are changed by upPara, addExp,
	/// lvUp(), actionGauge, magicTime and autoRecover.
	/// </summary>
	public ShiroMapChara mc;

	public NewDungeon.Chara chara;

	private Graphics g;

	private GameData gd;

	private NewDungeon.VelneroNewDungeon d;

	private Library l;

	private Image img;

	private int img_width;

	private int img_height;

	private Image img_huki;

	private int fc;

	private int index;

	public int mapX;

	public int mapY;

	public int muki;

	private int anime;

	/// <summary>
	/// True from a successful move() until scrollTask commits the step. During that time the
	/// destination cell is already reserved in mapC.
	/// </summary>
	public bool on_scroll;

	private float scrollX;

	private float scrollY;

	private int animeStopC;

	private int huki_c;

	private int huki_m;

	public int type;

	/// <summary>
	/// Player type, left at the default 0. Enemies are type 1 (T_ENEMY), set by makeE.
	/// </summary>
	public static int T_PLAYER;

	private bool on_action_attack;

	private bool on_action_magic;

	private bool action_end;

	private int action_c;

	private int on_blink;

	public ShiroMapChara[] target;

	public int[] skill;

	public int skillPos;

	public int hp;

	public int sp;

	public int gardm;

	/// <summary>
	/// Action gauge, 0 to 100. acNum counts stored full gauges, up to acLv.
	/// </summary>
	public int ac;

	public int acNum;

	public int exp;

	/// <summary>
	/// Experience still counted toward the next level. lvUp subtracts each level's requirement from
	/// it.
	/// </summary>
	public int expN;

	public Item equipSword;

	public Item equipShield;

	public Item equipGrove;

	/// <summary>
	/// Equipment bonuses set by equip(). w_gardm is the sum of all three magic slots.
	/// </summary>
	public int w_power;

	public int w_gard;

	public int w_gardm;

	public int w_serch;

	/// <summary>
	/// Timed buffs from helpMagic. Each *Time field holds the frame units remaining before
	/// magicTime clears the buff.
	/// </summary>
	public int m_power;

	public int m_powerTime;

	public int m_gard;

	public int m_gardTime;

	public int m_gardm;

	public int m_gardmTime;

	public int m_serch;

	public int m_serchTime;

	public int m_acSpeed;

	public int m_acSpeedTime;

	public int e_ai;

	public int e_speed;

	public int e_steel;

	public int e_move;

	public int e_attack;

	public bool e_notice;

	public bool e_counter;

	public bool encount;

	public bool encountComp;

	private int draw_c_size;

	private int draw_c_shiftX;

	private int draw_c_shiftY;

	public bool boss;

	public float bosssize = 1f;

	private int actionGauge_i;

	private int autoRecover_c;

	private tips_Doja5_draw tDd = new tips_Doja5_draw();

	private tips_Doja3_work tDw = new tips_Doja3_work();

	private tips_CLDC1_work tCw = new tips_CLDC1_work();

	private tips_CLDC1_240 tC2 = new tips_CLDC1_240();

	public static int T_ENEMY = 1;

	/// <summary>
	/// Pixels moved per frame unit while sliding between tiles. Enemies recompute it in makeE.
	/// </summary>
	public int walkSpeed = 4;

	public int skillID = 1;

	public string name = "シロ";

	public int imgID = -1;

	public int lv = 1;

	public int hpMax = 10;

	public int spMax = 5;

	public int power = 5;

	public int gard = 1;

	public int serch = 1;

	public int acLv = 1;

	public int acSpeed = 1;

	public Item[] equipMagic = new Item[3];

	public int e_id = 1;

	private Image[] img_eLv = new Image[3];

	/// <summary>
	/// Direction offsets indexed by muki: 0 is +y, 1 is -x, 2 is -y, 3 is +x.
	/// </summary>
	private int[] mukiX = new int[]
	{
		0,
		-1,
		0,
		1
	};

	private int[] mukiY = new int[]
	{
		1,
		0,
		-1,
		0
	};
}
