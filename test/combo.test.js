// The example page on the real host (./start.sh), driven in Debian's Chromium.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { chromium } = require('playwright-core');

const url = 'http://127.0.0.1:' + (process.env.PORT || 8080) + '/Default.aspx';
let browser;

before(async () => {
	browser = await chromium.launch({ executablePath: '/usr/bin/chromium', headless: true,
		args: ['--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
});
after(() => browser.close());

async function open() {
	const page = await browser.newPage();
	await page.goto(url);
	return page;
}

// The list's state: visible, selected value, option count, and its box beside the textbox table's
const list = (page, id) => page.evaluate((id) => {
	const list = document.getElementById(id), table = document.getElementById(id + '_textbox').closest('table');
	return { display: list.style.display, value: list.value, count: list.options.length, size: list.size,
		box: list.getBoundingClientRect().toJSON(), table: table.getBoundingClientRect().toJSON() };
}, id);

test('draws the textbox table and its image, then the hidden list of the query rows', async () => {
	const html = await (await fetch(url)).text();
	const combo = html.slice(html.indexOf('Combo_textbox'), html.indexOf('</select>'));
	assert.match(combo, /<img id='Combo_img' src='\.\/ComboWithAdjustableDropDownWidth\.gif' width='26'[^]*<\/table>\s*<select name="Combo" id="Combo"/);
	assert.deepStrictEqual([...combo.matchAll(/<optgroup label="(\w+)">/g)].map(m => m[1]), ['Fruit', 'Spices', 'Vegetables']);
	assert.match(combo, /<option value="3" extra="hot" >Salt &amp; Pepper &lt;mixed&gt;, coarse ground for the table<\/option>/);
	assert.match(combo, /<\/optgroup>\s*<option value="" selected="selected"><\/option>\s*$/);
	const pick = html.slice(html.indexOf('Pick_textbox'));
	assert.match(pick, /^Pick_textbox' type='text' readonly='readonly' style="border:0px;; " size="8"/);
	assert.match(pick, /<option value="3" >Salt&nbsp;&amp;&nbsp;Pepper/);
	assert.deepStrictEqual(pick.match(/<select[^>]* style="([^"]*)"/)[1].split(';').sort(),
		['', 'background-color:LightYellow', 'display:none', 'left:10px', 'position:absolute', 'top:0px']);
});
