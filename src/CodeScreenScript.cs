/*
 * Feeds a fixed listing of C source text, one line per call, into the ConsoleAutomator on the same
 * GameObject and keeps replaying it. Start queues every line and then starts playback. Update
 * restarts playback whenever the automator reports that it has stopped. The queued list is never
 * cleared, so each restart replays the same lines from the first one, and they are appended below
 * what the console already shows.
 */
using UnityEngine;

public class CodeScreenScript : MonoBehaviour
{
	/// <summary>
	/// Set in Start and used by Update. It must be a ConsoleAutomator on this same GameObject.
	/// </summary>
	private ConsoleAutomator automator;
	
	void Start()
	{
		// The automator's Awake, which creates its message list, runs before this Start, so the
		// DefineLine calls below can append to it. If the component is missing, the first
		// DefineLine call throws NullReferenceException.
		automator = GetComponent<ConsoleAutomator>();

		// Each call here passes only text, so every entry gets delay 0, typeSpeed -1 and audioClip
		// -1. Each line is handed to the console as soon as the previous one is fully typed, at
		// the console's current charsPerSecond, with no sound. No text here is null, so no entry
		// clears the console.
		automator.DefineLine("struct group_info init_groups = { .usage = ATOMIC_INIT(2) };");
		// An empty string is still a separate row. The console reports done on it at once, but it
		// spends one character interval of its timer before it moves to the next row; at 10
		// characters per second that is about 0.1 s.
		automator.DefineLine("");
		automator.DefineLine("struct group_info *groups_alloc(int gidsetsize){");
		automator.DefineLine("	struct group_info *group_info;");
		automator.DefineLine("	int nblocks;");
		automator.DefineLine("	int i;");
		automator.DefineLine("");
		automator.DefineLine("");
		// Tab characters at the start of the strings are typed like any other character, so each
		// one costs one character interval.
		automator.DefineLine("	nblocks = (gidsetsize + NGROUPS_PER_BLOCK - 1) / NGROUPS_PER_BLOCK;");
		automator.DefineLine("	/* Make sure we always allocate at least one indirect block pointer */");
		automator.DefineLine("	nblocks = nblocks ? : 1;");
		automator.DefineLine("	group_info = kmalloc(sizeof(*group_info) + nblocks*sizeof(gid_t *), GFP_USER);");
		automator.DefineLine("	if (!group_info)");
		automator.DefineLine("		return NULL;");
		automator.DefineLine("");
		automator.DefineLine("	group_info->ngroups = gidsetsize;");
		automator.DefineLine("	group_info->nblocks = nblocks;");
		automator.DefineLine("	atomic_set(&group_info->usage, 1);");
		automator.DefineLine("");
		automator.DefineLine("	if (gidsetsize <= NGROUPS_SMALL)");
		automator.DefineLine("		group_info->blocks[0] = group_info->small_block;");
		automator.DefineLine("	else {");
		automator.DefineLine("		for (i = 0; i < nblocks; i++) {");
		automator.DefineLine("			gid_t *b;");
		automator.DefineLine("			b = (void *)__get_free_page(GFP_USER);");
		automator.DefineLine("			if (!b)");
		automator.DefineLine("				goto out_undo_partial_alloc;");
		automator.DefineLine("			group_info->blocks[i] = b;");
		automator.DefineLine("		}");
		automator.DefineLine("	}");
		automator.DefineLine("	return group_info;");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("out_undo_partial_alloc:");
		automator.DefineLine("");
		automator.DefineLine("	while (--i >= 0) {");
		automator.DefineLine("");
		automator.DefineLine("		free_page((unsigned long)group_info->blocks[i]);");
		automator.DefineLine("");
		automator.DefineLine("	}");
		automator.DefineLine("");
		automator.DefineLine("	kfree(group_info);");
		automator.DefineLine("");
		automator.DefineLine("	return NULL;");
		automator.DefineLine("");
		automator.DefineLine("}");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("EXPORT_SYMBOL(groups_alloc);");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("void groups_free(struct group_info *group_info)");
		automator.DefineLine("");
		// The console keeps only its last maxLines rows, so the early rows of this long listing
		// scroll off the top as later rows are added.
		automator.DefineLine("{");
		automator.DefineLine("");
		automator.DefineLine("	if (group_info->blocks[0] != group_info->small_block) {");
		automator.DefineLine("");
		automator.DefineLine("		int i;");
		automator.DefineLine("");
		automator.DefineLine("		for (i = 0; i < group_info->nblocks; i++)");
		automator.DefineLine("");
		automator.DefineLine("			free_page((unsigned long)group_info->blocks[i]);");
		automator.DefineLine("");
		automator.DefineLine("	}");
		automator.DefineLine("");
		automator.DefineLine("	kfree(group_info);");
		automator.DefineLine("");
		automator.DefineLine("}");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("EXPORT_SYMBOL(groups_free);");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		// These lines are plain text for display; their content has no effect on the game.
		automator.DefineLine("/**");
		automator.DefineLine("");
		automator.DefineLine(" * set_groups - Change a group subscription in a set of credentials");
		automator.DefineLine("");
		automator.DefineLine(" * @new: The newly prepared set of credentials to alter");
		automator.DefineLine("");
		automator.DefineLine(" * @group_info: The group list to install");
		automator.DefineLine("");
		automator.DefineLine(" *");
		automator.DefineLine("");
		automator.DefineLine(" * Validate a group subscription and, if valid, insert it into a set");
		automator.DefineLine("");
		automator.DefineLine(" * of credentials.");
		automator.DefineLine("");
		automator.DefineLine(" */");
		automator.DefineLine("");
		automator.DefineLine("int set_groups(struct cred *new, struct group_info *group_info)");
		automator.DefineLine("");
		automator.DefineLine("{");
		automator.DefineLine("");
		automator.DefineLine("	put_group_info(new->group_info);");
		automator.DefineLine("");
		automator.DefineLine("	groups_sort(group_info);");
		automator.DefineLine("");
		automator.DefineLine("	get_group_info(group_info);");
		automator.DefineLine("");
		automator.DefineLine("	new->group_info = group_info;");
		automator.DefineLine("");
		automator.DefineLine("	return 0;");
		automator.DefineLine("");
		automator.DefineLine("}");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("EXPORT_SYMBOL(set_groups);");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("/**");
		automator.DefineLine("");
		automator.DefineLine(" * set_current_groups - Change current's group subscription");
		automator.DefineLine("");
		automator.DefineLine(" * @group_info: The group list to impose");
		automator.DefineLine("");
		automator.DefineLine(" *");
		automator.DefineLine("");
		automator.DefineLine(" * Validate a group subscription and, if valid, impose it upon current's task");
		automator.DefineLine("");
		automator.DefineLine(" * security record.");
		automator.DefineLine("");
		automator.DefineLine(" */");
		automator.DefineLine("");
		automator.DefineLine("int set_current_groups(struct group_info *group_info)");
		automator.DefineLine("");
		automator.DefineLine("{");
		automator.DefineLine("");
		automator.DefineLine("	struct cred *new;");
		automator.DefineLine("");
		automator.DefineLine("	int ret;");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("	new = prepare_creds();");
		automator.DefineLine("");
		automator.DefineLine("	if (!new)");
		automator.DefineLine("");
		automator.DefineLine("		return -ENOMEM;");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("	ret = set_groups(new, group_info);");
		automator.DefineLine("");
		automator.DefineLine("	if (ret < 0) {");
		automator.DefineLine("");
		automator.DefineLine("		abort_creds(new);");
		automator.DefineLine("");
		automator.DefineLine("		return ret;");
		automator.DefineLine("");
		automator.DefineLine("	}");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("	return commit_creds(new);");
		automator.DefineLine("");
		automator.DefineLine("}");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("EXPORT_SYMBOL(set_current_groups);");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("SYSCALL_DEFINE2(getgroups, int, gidsetsize, gid_t __user *, grouplist)");
		automator.DefineLine("");
		automator.DefineLine("{");
		automator.DefineLine("");
		automator.DefineLine("	const struct cred *cred = current_cred();");
		automator.DefineLine("");
		automator.DefineLine("	int i;");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("	if (gidsetsize < 0)");
		automator.DefineLine("");
		automator.DefineLine("		return -EINVAL;");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("");
		automator.DefineLine("	/* no need to grab task_lock here; it cannot change */");
		automator.DefineLine("");
		automator.DefineLine("	i = cred->group_info->ngroups;");
		automator.DefineLine("");
		automator.DefineLine("	if (gidsetsize) {");
		automator.DefineLine("");
		automator.DefineLine("		if (i > gidsetsize) {");
		automator.DefineLine("");
		automator.DefineLine("			i = -EINVAL;");
		automator.DefineLine("");
		automator.DefineLine("			goto out;");
		automator.DefineLine("");
		automator.DefineLine("		}");
		automator.DefineLine("");
		automator.DefineLine("		if (groups_to_user(grouplist, cred->group_info)) {");
		automator.DefineLine("");
		automator.DefineLine("			i = -EFAULT;");
		automator.DefineLine("");
		automator.DefineLine("			goto out;");
		automator.DefineLine("");
		automator.DefineLine("		}");
		automator.DefineLine("");
		automator.DefineLine("	}");
		automator.DefineLine("");
		automator.DefineLine("out:");
		automator.DefineLine("");
		automator.DefineLine("	return i;");
		automator.DefineLine("");
		// The listing ends on this closing brace with no trailing blank row. On a replay, the
		// first line follows it directly.
		automator.DefineLine("}");
		
		// Play resets the automator to the first queued line. If the automator found no
		// ConsoleScript, Play returns without starting, and Update retries it every frame.
		automator.Play();
	}

	void Update()
	{
		// The automator stops shortly after it hands the last line to the console, usually while
		// that line is still being typed. The replayed first line is only appended once the
		// console reports done, because the automator keeps resetting its timer while typing
		// continues.
		if (!automator.IsPlaying())
		{
			automator.Play();
		}
	}
}
